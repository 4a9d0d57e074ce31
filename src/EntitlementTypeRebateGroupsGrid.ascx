<%@ Control Language="C#" Inherits="Welririx.Billing.EntitlementTypeRebateGroupsGrid" %>
<w:GroupArea ID="gaETRebateGroups" GroupingText="Rebate Groups" runat="server">
	<w:Grid ID="gdEntitlementTypeRebateGroups" CanAdd="true" CanDelete="true" AddEvent="OnClickAddEntitlementTypeRebateGroup"
		DeleteEvent="OnClickDeleteEntitlementTypeRebateGroup" runat="server">
		<w:GridColumn ID="gcPrimaryKey" runat="server" />
		<w:GridColumn ID="gcRebateGroup" runat="server" />
		<w:GridColumn ID="gcDescription" runat="server" />
	</w:Grid>
</w:GroupArea>
