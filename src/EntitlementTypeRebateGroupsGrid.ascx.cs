/*
 * ASP.NET user control code-behind declaring a group area, a grid and three grid columns; its
 * empty Page_Load loads no data.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
													
namespace Welririx.Billing
{
	public class EntitlementTypeRebateGroupsGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GroupArea gaETRebateGroups;
		protected Welririx.UI.Web.Controls.Grid gdEntitlementTypeRebateGroups;
		/// <summary>
		/// Key, rebate group and description columns of the grid above.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcPrimaryKey;
		protected Welririx.UI.Web.Controls.GridColumn gcRebateGroup;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
