/*
 * Fills a popup grid with the latest rebate groups and hands the grid's value back to the calling
 * applet on close. InitView sets the view page that CallChildApplet opens as the popup, and
 * InitialLoad fills the grid on the first request.
 */
using System;
using System.Data;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Popup listing the latest version of each rebate group, its argument as the code (empty: all); it
	/// closes with its grid's state, so with the row selected or none.
	/// </summary>
	public class RebateGroupPopupApplet : ChildVisualApplet
	{
		#region Grid Methods
		public Result OnClickCloseRebateGroupPopup()
		{
			Result result = Result.Success;
			// The grid's control value is the only return value passed to the parent's close
			// delegate.
			result += CloseApplet(GetControlValue(m_REBATEGROUPSGrid));
			return result;
		}
		#endregion

		#region Protected Methods
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			// A failure in the base load does not stop the lookup below, but it stays in the
			// result.
			result += base.InitialLoad();
			IRebateGroupCollection p_objRebateGroupCollection = NewComponent(m_REBATEGROUPCOLLECTIONMoniker, CurrentUser) as
				IRebateGroupCollection;
			Grid p_gdRebateGroups = FindControl(m_REBATEGROUPSGrid) as Grid;
			if(p_objRebateGroupCollection != null && p_gdRebateGroups != null)
			{
				DataTable p_dtRebateGroups = null;
				// Arguments[0] is read as the code, so the caller must pass at least one argument;
				// the null table lets GetLatestRebateGroups create one with its own columns.
				result += p_objRebateGroupCollection.GetLatestRebateGroups(Converter.CastToString(Arguments[0]),
					NullDefault.StringDefault, ref p_dtRebateGroups);
				if(result.IsSuccess)
				{
					// The grid gets data only when the lookup succeeded.
					result += p_gdRebateGroups.AddData(p_dtRebateGroups, false);
				}
			}
			else
			{
				result += new Result(this, m_NULLComponent, ResultSeverity.Error,
					"Null object RebateGroupCollection or Grid " + m_REBATEGROUPSGrid + " in InitialLoad().");
			}
			return result;
		}

		protected override string PageUrl
		{
			get
			{
				// With PagePath "~" this gives "~/RebateGroupPopup.aspx".
				return this.PagePath + @"/" + m_REBATEGROUPPOPUPPage;
			}
		}

		public override Result InitView()
		{
			Result result = Result.Success;
			result += SetViewPage(this.PageUrl);
			return result;
		}
		#endregion

		#region Constant Variables
		private const long m_NULLComponent = 0;
		private const string m_REBATEGROUPSGrid = "gdRebateGroups";
		private const string m_REBATEGROUPPOPUPPage = "RebateGroupPopup.aspx";
		private const string m_REBATEGROUPCOLLECTIONMoniker = "Welririx.Billing.RebateGroupCollection";
		#endregion
	}
}
