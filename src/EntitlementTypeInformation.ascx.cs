/*
 * ASP.NET user control code-behind that only declares protected fields for controls in its markup,
 * which ASP.NET assigns by matching ID; Page_Load is empty, so nothing is loaded or bound here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
											
namespace Welririx.Billing
{
	public class EntitlementTypeInformation : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GroupArea gaEntitlementType;
		protected Welririx.UI.Web.Controls.EditBox ebEntitlementTypeCode;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.CheckBox cbActiveMultipleAccounts;
		/// <summary>
		/// Rebates grid, whose key, rebate group and description columns are the three fields
		/// declared below.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gdRebates;
		protected Welririx.UI.Web.Controls.GridColumn gdcPrimaryKey;
		protected Welririx.UI.Web.Controls.GridColumn gdcRebateGroup;
		protected Welririx.UI.Web.Controls.GridColumn gdcDescription;
		protected Welririx.UI.Web.Controls.GroupArea gpComments;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
