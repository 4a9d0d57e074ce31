/*
 * Keeps one entitlement type in memory and moves it to and from the EntitlementType table, along
 * with its rebate group links and the keys of the entitlement contacts that reference it.
 * LoadByKey and GetEntitlementType both go through the private Load, which sets the scalar fields
 * with Fill and then rebuilds the two lists on the same connection. ManageEntitlementType writes
 * the fields, applies the link rows of a grid table and then reloads by key. RemoveEntitlementType
 * deletes the links, then the type, and then clears the object. Each method builds its Result with
 * +=, so later steps can test IsSuccess for earlier failures.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>
	/// An entitlement type, its rebate group links and the contacts that use it.
	/// </summary>
	public interface IEntitlementType
	{
		int EntitlementTypeKey { get; set; }
		string Code { get; set; }
		List<IEntitlementTypeRebateGroup> EntitlementTypeRebateGroups { get; }
		List<int> EntitlementContacts { get; }
		Result Clear();
		Result LoadByKey();
		Result GetEntitlementType();
		Result ManageEntitlementType(DataTable p_dtEntitlementTypeRebateGroups);
		Result RemoveEntitlementType();
	}

	/// <summary>
	/// A rebate group linked to an entitlement type.
	/// </summary>
	public interface IEntitlementTypeRebateGroup
	{
		int EntitlementRebateGroupKey { get; }
		string RebateGroup { get; }
	}

	public class EntitlementTypeRebateGroup : IEntitlementTypeRebateGroup
	{
		public int EntitlementRebateGroupKey { get; set; }
		public string RebateGroup { get; set; }
	}

	/// <summary>
	/// The constructor calls Clear, so both lists exist before any load; afterwards Clear replaces
	/// them and Load empties and refills them.
	/// </summary>
	public class EntitlementType : IEntitlementType
	{
		public EntitlementType()
		{
			Clear();
		}

		#region Properties
		public int EntitlementTypeKey { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }
		public string EffectiveDate { get; set; }
		public string ExpireDate { get; set; }
		public bool ActiveMultipleAccounts { get; set; }
		public string Comments { get; set; }
		public List<IEntitlementTypeRebateGroup> EntitlementTypeRebateGroups { get; private set; }
		/// <summary>Keys of the entitlement contacts that use this type.</summary>
		public List<int> EntitlementContacts { get; private set; }
		#endregion

		#region Public Methods
		public Result Clear()
		{
			Result result = Result.Success;
			EntitlementTypeKey = 0;
			Code = Description = EffectiveDate = ExpireDate = Comments = NullDefault.StringDefault;
			ActiveMultipleAccounts = false;
			EntitlementTypeRebateGroups = new List<IEntitlementTypeRebateGroup>();
			EntitlementContacts = new List<int>();
			return result;
		}

		public Result LoadByKey()
		{
			Result result = Result.Success;
			result += Load("EntitlementTypeKey = @p0", EntitlementTypeKey);
			return result;
		}

		/// <summary>
		/// Loads the type of this Code; "no data found" when there is none.
		/// </summary>
		public Result GetEntitlementType()
		{
			Result result = Result.Success;
			result += Load("Code = @p0", Code);
			return result;
		}

		/// <summary>
		/// Inserts the type when its key is 1 or less, else updates it; link rows "A" are inserted and "D"
		/// deleted, all in one transaction. The type is loaded again after.
		/// </summary>
		public Result ManageEntitlementType(DataTable p_dtEntitlementTypeRebateGroups)
		{
			Result result = Result.Success;
			// The key is copied so that EntitlementTypeKey changes only after the whole run
			// succeeds; a failed insert leaves it as it was.
			int p_iKey = EntitlementTypeKey;
			result += DataConnection.Run(this, "ManageEntitlementType", p_dcConnection =>
			{
				// The positions match @p0 to @p6 and the flag is stored as 1 or 0; the insert
				// binds only the first six values, and the update also binds the key as @p6.
				object[] p_objValues = { Code, Description, EffectiveDate, ExpireDate, ActiveMultipleAccounts ? 1 : 0, Comments, p_iKey };
				if(p_iKey <= 1)
				{
					// The value that Execute returns for the insert becomes the key used by the
					// link inserts below and by the reload.
					p_iKey = p_dcConnection.Execute("INSERT INTO EntitlementType (Code, Description, EffectiveDate, ExpireDate, " +
						"ActiveMultipleAccounts, Comments) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", p_objValues);
				}
				else
				{
					p_dcConnection.Execute("UPDATE EntitlementType SET Code = @p0, Description = @p1, EffectiveDate = @p2, " +
						"ExpireDate = @p3, ActiveMultipleAccounts = @p4, Comments = @p5 WHERE EntitlementTypeKey = @p6", p_objValues);
				}
				// An "A" row needs gcRebateGroup and a "D" row needs
				// gcEntitlementTypeRebateGroupKey; rows with any other gcMode are skipped.
				foreach(DataRow p_drLink in p_dtEntitlementTypeRebateGroups.Rows)
				{
					string p_sMode = Converter.CastToString(p_drLink["gcMode"]);
					if(p_sMode == "A")
					{
						p_dcConnection.Execute("INSERT INTO EntitlementTypeRebateGroup (EntitlementTypeKey, RebateGroupCode) VALUES (@p0, @p1)",
							p_iKey, p_drLink["gcRebateGroup"]);
					}
					else if(p_sMode == "D")
					{
						// The delete also matches on this type's key, so a link key that belongs
						// to another type deletes nothing.
						p_dcConnection.Execute("DELETE FROM EntitlementTypeRebateGroup WHERE EntitlementTypeRebateGroupKey = @p0 " +
							"AND EntitlementTypeKey = @p1", p_drLink["gcEntitlementTypeRebateGroupKey"], p_iKey);
					}
				}
			});
			// The reload replaces the fields and both lists with what the table now holds, so
			// newly added links appear with their keys.
			if(result.IsSuccess)
			{
				EntitlementTypeKey = p_iKey;
				result += LoadByKey();
			}
			return result;
		}

		/// <summary>
		/// Deletes the type and its rebate group links.
		/// </summary>
		public Result RemoveEntitlementType()
		{
			Result result = Result.Success;
			result += DataConnection.Run(this, "RemoveEntitlementType", p_dcConnection =>
			{
				// The links are removed before the type row they reference.
				p_dcConnection.Execute("DELETE FROM EntitlementTypeRebateGroup WHERE EntitlementTypeKey = @p0", EntitlementTypeKey);
				p_dcConnection.Execute("DELETE FROM EntitlementType WHERE EntitlementTypeKey = @p0", EntitlementTypeKey);
			});
			if(result.IsSuccess)
			{
				// Clear runs only after a successful delete, so on failure the object still holds
				// the type.
				result += Clear();
			}
			return result;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Only the scalar columns are set and the two lists are left alone, which is why items
		/// built by EntitlementTypeCollection carry empty lists.
		/// </summary>
		internal void Fill(DataRow p_drRow)
		{
			EntitlementTypeKey = Converter.CastToInt(p_drRow["EntitlementTypeKey"]);
			Code = Converter.CastToString(p_drRow["Code"]);
			Description = Converter.CastToString(p_drRow["Description"]);
			EffectiveDate = Converter.CastToString(p_drRow["EffectiveDate"]);
			ExpireDate = Converter.CastToString(p_drRow["ExpireDate"]);
			// Any non-zero value reads as true, for example 1 or -1.
			ActiveMultipleAccounts = Converter.CastToInt(p_drRow["ActiveMultipleAccounts"]) != 0;
			Comments = Converter.CastToString(p_drRow["Comments"]);
		}

		private Result Load(string p_sWhere, object p_objValue)
		{
			Result result = Result.Success;
			bool p_bIsFound = false;
			result += DataConnection.Run(this, "Load", p_dcConnection =>
			{
				DataTable p_dtRows = p_dcConnection.Query("SELECT * FROM EntitlementType WHERE " + p_sWhere, p_objValue);
				// When several rows match, only the first is used.
				p_bIsFound = p_dtRows.Rows.Count > 0;
				if(p_bIsFound)
				{
					Fill(p_dtRows.Rows[0]);
					// Both lists are emptied before refilling so that a repeated load adds no
					// duplicates; when nothing is found, the lists and fields keep their earlier
					// values.
					EntitlementTypeRebateGroups.Clear();
					foreach(DataRow p_drLink in p_dcConnection.Query("SELECT EntitlementTypeRebateGroupKey, RebateGroupCode FROM " +
						"EntitlementTypeRebateGroup WHERE EntitlementTypeKey = @p0 ORDER BY RebateGroupCode", EntitlementTypeKey).Rows)
					{
						EntitlementTypeRebateGroups.Add(new EntitlementTypeRebateGroup {
							EntitlementRebateGroupKey = Converter.CastToInt(p_drLink[0]), RebateGroup = Converter.CastToString(p_drLink[1]) });
					}
					EntitlementContacts.Clear();
					foreach(DataRow p_drContact in p_dcConnection.Query("SELECT EntitlementContactKey FROM EntitlementContact " +
						"WHERE EntitlementTypeKey = @p0", EntitlementTypeKey).Rows)
					{
						EntitlementContacts.Add(Converter.CastToInt(p_drContact[0]));
					}
				}
			});
			// A missing row is reported only when the query itself ran; an unknown Code gives
			// NoDataFound with "No entitlement type where Code = @p0 in Load()."
			if(result.IsSuccess && !p_bIsFound)
			{
				result += new Result(this, m_NOTFOUNDData, ResultSeverity.NoDataFound, "No entitlement type where " + p_sWhere + " in Load().");
			}
			return result;
		}
		#endregion

		#region Constant Variables
		private const long m_NOTFOUNDData = 3;
		#endregion
	}
}
