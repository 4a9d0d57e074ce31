/*
 * ASP.NET user control code-behind with no fields and an empty Page_Load handler.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
										
namespace Welririx.Billing
{
	public class EntitlementTypeBlank : System.Web.UI.UserControl
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
