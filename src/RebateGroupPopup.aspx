<%@ Page Language="C#" Inherits="Welririx.UI.Web.AppletPage" Moniker="Welririx.Billing.RebateGroupPopupApplet" %>
<html>
<body>
<form method="post" runat="server">
<w:Grid ID="gdRebateGroups" runat="server">
	<w:GridColumn ID="gcRebateGroupKey" runat="server" />
	<w:GridColumn ID="gcRebateGroupCode" runat="server" />
	<w:GridColumn ID="gcDescription" runat="server" />
	<w:GridColumn ID="gcEffectiveDate" runat="server" />
</w:Grid>
<button name="event" value="OnClickCloseRebateGroupPopup">OK</button>
</form>
</body>
</html>
