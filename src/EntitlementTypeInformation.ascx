<%@ Control Language="C#" Inherits="Welririx.Billing.EntitlementTypeInformation" %>
<w:GroupArea ID="gaEntitlementType" GroupingText="Entitlement Type" runat="server">
	Code <w:EditBox ID="ebEntitlementTypeCode" Component="EntitlementType" Property="Code" runat="server" />
	Effective <w:EditBox ID="ebEffectiveDate" Component="EntitlementType" Property="EffectiveDate" runat="server" />
	Expires <w:EditBox ID="ebExpireDate" Component="EntitlementType" Property="ExpireDate" runat="server" />
	Description <w:EditBox ID="ebDescription" Component="EntitlementType" Property="Description" runat="server" />
	<w:CheckBox ID="cbActiveMultipleAccounts" Text="Active on multiple accounts" Component="EntitlementType" Property="ActiveMultipleAccounts" runat="server" />
</w:GroupArea>
<w:Grid ID="gdRebates" runat="server">
	<w:GridColumn ID="gdcPrimaryKey" runat="server" />
	<w:GridColumn ID="gdcRebateGroup" runat="server" />
	<w:GridColumn ID="gdcDescription" runat="server" />
</w:Grid>
<w:UserControlContainer ID="uccEntitlementTypeRebateGroups" runat="server" />
<w:GroupArea ID="gpComments" GroupingText="Comments" runat="server">
	<w:HTMLComments ID="HTMLComments" Component="EntitlementType" Property="Comments" runat="server" />
</w:GroupArea>
