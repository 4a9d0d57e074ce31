using System;
using System.Data;
using System.Globalization;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>
	/// Rebate groups, each of which may have several dated versions.
	/// </summary>
	public interface IRebateGroupCollection
	{
		Result GetLatestRebateGroups(string p_sCode, string p_sAsOf, ref DataTable p_dtRebateGroups);
	}

	public class RebateGroupCollection : IRebateGroupCollection
	{
		/// <summary>
		/// Adds to p_dtRebateGroups (made when null) the newest version of each rebate group effective on or
		/// before p_sAsOf (yyyy-MM-dd; empty: today); a non-empty p_sCode takes that code alone.
		/// </summary>
		public Result GetLatestRebateGroups(string p_sCode, string p_sAsOf, ref DataTable p_dtRebateGroups)
		{
			Result result = Result.Success;
			if(p_dtRebateGroups == null)
			{
				p_dtRebateGroups = new DataTable();
				p_dtRebateGroups.Columns.Add("gcRebateGroupKey", typeof(int));
				p_dtRebateGroups.Columns.Add("gcRebateGroupCode", typeof(string));
				p_dtRebateGroups.Columns.Add("gcDescription", typeof(string));
				p_dtRebateGroups.Columns.Add("gcEffectiveDate", typeof(DateTime));
			}
			DataTable p_dtTarget = p_dtRebateGroups;
			string p_sDate = p_sAsOf.Length > 0 ? p_sAsOf : DateTime.Today.ToString("yyyy-MM-dd");
			result += DataConnection.Run(this, "GetLatestRebateGroups", p_dcConnection =>
			{
				foreach(DataRow p_drRow in p_dcConnection.Query("SELECT RebateGroupKey, RebateGroupCode, Description, EffectiveDate " +
					"FROM RebateGroup r WHERE EffectiveDate = (SELECT MAX(EffectiveDate) FROM RebateGroup " +
					"WHERE RebateGroupCode = r.RebateGroupCode AND EffectiveDate <= @p0) AND (@p1 = '' OR RebateGroupCode = @p1) " +
					"ORDER BY RebateGroupCode", p_sDate, p_sCode).Rows)
				{
					p_dtTarget.Rows.Add(Converter.CastToInt(p_drRow[0]), p_drRow[1], p_drRow[2],
						DateTime.Parse(Converter.CastToString(p_drRow[3]), CultureInfo.InvariantCulture));
				}
			});
			return result;
		}
	}
}
