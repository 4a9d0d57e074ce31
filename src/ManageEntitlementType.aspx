<%@ Page Language="C#" Inherits="Welririx.UI.Web.AppletPage" Moniker="Welririx.Billing.ManageEntitlementTypeApplet" %>
<html>
<body>
<form method="post" runat="server">
<w:Tree ID="trEntitlementTypeTree" runat="server" />
<w:UserControlContainer ID="uccRebateInfo" runat="server" />
<button id="btnSave" name="event" value="OnSaveEntitlementType">Save</button>
<button id="btnEdit" name="event" value="InfoEditButtonClicked">Edit</button>
<button id="btnCancel" name="event" value="OnClickCancelNodeInformation">Cancel</button>
</form>
</body>
</html>
