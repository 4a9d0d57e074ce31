/*
 * Loads every EntitlementType row into this list in the order set by SetOrderBy, which must be
 * called before Load to take effect.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>
	/// All entitlement types, in the order set by SetOrderBy.
	/// </summary>
	public interface IEntitlementTypeCollection : IEnumerable<IEntitlementType>
	{
		int Count { get; }
		Result SetOrderBy(string p_sColumn, OrderByDirection p_obdDirection);
		Result Load();
	}

	public class EntitlementTypeCollection : List<IEntitlementType>, IEntitlementTypeCollection
	{
		private string m_sOrderBy = "EntitlementTypeKey";

		public Result SetOrderBy(string p_sColumn, OrderByDirection p_obdDirection)
		{
			Result result = Result.Success;
			// The column is quoted with any embedded quotes doubled, so Code gives "Code" followed
			// by the direction's name; the default sorts by EntitlementTypeKey.
			m_sOrderBy = "\"" + p_sColumn.Replace("\"", "\"\"") + "\" " + p_obdDirection;
			return result;
		}

		public Result Load()
		{
			Result result = Result.Success;
			// The list is emptied first, so a failed load leaves it empty or partly filled.
			Clear();
			result += DataConnection.Run(this, "Load", p_dcConnection =>
			{
				foreach(DataRow p_drRow in p_dcConnection.Query("SELECT * FROM EntitlementType ORDER BY " + m_sOrderBy).Rows)
				{
					EntitlementType p_objEntitlementType = new EntitlementType();
					p_objEntitlementType.Fill(p_drRow);
					Add(p_objEntitlementType);
				}
			});
			return result;
		}
	}
}
