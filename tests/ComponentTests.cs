/*
 * Checks the entitlement business objects directly against SQLite, with each test on a new
 * temporary database file built from src/Billing.sql, so rows written by one test never reach
 * another. DataConnection.ConnectionString is static and every constructor resets it, which is why
 * the assembly turns off parallel test runs. Db reads rows back, and Links builds the link tables
 * with key, mode and group columns that ManageEntitlementType takes. The seeded STAFF type, with
 * key 21, a GOLD link and one contact, is the fixture that several tests read.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Billing.Tests
{
	/// <summary>
	/// The components' rules, each test against a fresh database made from src/Billing.sql.
	/// </summary>
	public class ComponentTests
	{
		public ComponentTests()
		{
			string p_sFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
			DataConnection.ConnectionString = "Data Source=" + p_sFile;
			using(DataConnection p_dcConnection = new DataConnection())
			{
				// The whole script goes through one Execute call, which creates the schema and the
				// seed rows.
				p_dcConnection.Execute(File.ReadAllText(Path.Combine(Root, "src", "Billing.sql")));
			}
		}

		public static string Root
		{
			get
			{
				// Walks up from the test binaries' folder until a parent holds src/Billing.sql;
				// TrimEnd lets GetDirectoryName step past a trailing slash. At the root
				// GetDirectoryName gives null, and Path.Combine then throws.
				string p_sDir = AppDomain.CurrentDomain.BaseDirectory;
				while(!File.Exists(Path.Combine(p_sDir, "src", "Billing.sql")))
				{
					p_sDir = Path.GetDirectoryName(p_sDir.TrimEnd('/'));
				}
				return p_sDir;
			}
		}

		public static DataTable Db(string p_sSql, params object[] p_objValues)
		{
			using(DataConnection p_dcConnection = new DataConnection())
			{
				// The rows are fully loaded into the DataTable before the connection is disposed.
				return p_dcConnection.Query(p_sSql, p_objValues);
			}
		}

		/// <summary>
		/// A link table as the applet keeps it: key, mode and rebate group per row.
		/// </summary>
		private static DataTable Links(params object[] p_objRows)
		{
			DataTable p_dtLinks = new DataTable();
			p_dtLinks.Columns.Add("gcEntitlementTypeRebateGroupKey", typeof(int));
			p_dtLinks.Columns.Add("gcMode");
			p_dtLinks.Columns.Add("gcRebateGroup");
			// Reads the arguments as flat triples, so Links(1, "A", "GOLD") gives one row; a count
			// that is not a multiple of three throws.
			for(int i = 0; i < p_objRows.Length; i += 3)
			{
				p_dtLinks.Rows.Add(p_objRows[i], p_objRows[i + 1], p_objRows[i + 2]);
			}
			return p_dtLinks;
		}

		private static string LinkCodes(int p_iKey)
		{
			return string.Join(",", Db("SELECT RebateGroupCode FROM EntitlementTypeRebateGroup WHERE EntitlementTypeKey = @p0 " +
				"ORDER BY RebateGroupCode", p_iKey).Rows.Cast<DataRow>().Select(p_drRow => p_drRow[0]));
		}

		[Fact]
		public void GetEntitlementTypeLoadsByCodeOrReportsNoDataFound()
		{
			EntitlementType p_objType = new EntitlementType { Code = "STAFF" };
			Result result = p_objType.GetEntitlementType();
			Assert.True(result.IsSuccess && !result.IsNoDataFound);
			// Loading by code fills in the key, the links and the contacts.
			Assert.Equal(21, p_objType.EntitlementTypeKey);
			Assert.Equal("GOLD", p_objType.EntitlementTypeRebateGroups.Single().RebateGroup);
			Assert.Single(p_objType.EntitlementContacts);

			result = new EntitlementType { Code = "NONE" }.GetEntitlementType();
			Assert.True(result.IsSuccess && result.IsNoDataFound);
		}

		[Fact]
		public void ManageEntitlementTypeInsertsThenUpdatesWithLinkModes()
		{
			EntitlementType p_objType = new EntitlementType { Code = "NEW", Description = "First" };
			// Two links added in mode A to a new type; the new key comes after the seeded 21.
			Assert.True(p_objType.ManageEntitlementType(Links(1, "A", "GOLD", 1, "A", "SILVER")).IsSuccess);
			int p_iKey = p_objType.EntitlementTypeKey;
			Assert.True(p_iKey > 21);
			Assert.Equal("GOLD,SILVER", LinkCodes(p_iKey));

			// The saved links' keys come back on the link objects, and the next save refers to
			// them.
			int p_iGold = p_objType.EntitlementTypeRebateGroups.First(p_objLink => p_objLink.RebateGroup == "GOLD").EntitlementRebateGroupKey;
			int p_iSilver = p_objType.EntitlementTypeRebateGroups.First(p_objLink => p_objLink.RebateGroup == "SILVER").EntitlementRebateGroupKey;
			p_objType.Description = "Second";
			// N keeps GOLD, D deletes SILVER and A adds BRONZE, which leaves BRONZE,GOLD both in
			// the table and on the object.
			Assert.True(p_objType.ManageEntitlementType(Links(p_iGold, "N", "GOLD", p_iSilver, "D", "SILVER", 1, "A", "BRONZE")).IsSuccess);
			Assert.Equal(p_iKey, p_objType.EntitlementTypeKey);
			Assert.Equal("Second", Db("SELECT Description FROM EntitlementType WHERE EntitlementTypeKey = @p0", p_iKey).Rows[0][0]);
			Assert.Equal("BRONZE,GOLD", LinkCodes(p_iKey));
			Assert.Equal(new[] { "BRONZE", "GOLD" }, p_objType.EntitlementTypeRebateGroups.Select(p_objLink => p_objLink.RebateGroup));
		}

		[Fact]
		public void ManageEntitlementTypeSavesNothingWhenALinkFails()
		{
			EntitlementType p_objType = new EntitlementType { Code = "BROKEN" };
			// The second link has no group, so the save fails; neither the type nor GOLD is kept,
			// the key stays 0, and only the seeded link remains.
			Assert.False(p_objType.ManageEntitlementType(Links(1, "A", "GOLD", 1, "A", DBNull.Value)).IsSuccess);
			Assert.Equal(0, p_objType.EntitlementTypeKey);
			Assert.Equal(0, Db("SELECT * FROM EntitlementType WHERE Code = 'BROKEN'").Rows.Count);
			Assert.Equal(1, Db("SELECT * FROM EntitlementTypeRebateGroup").Rows.Count);
		}

		[Fact]
		public void RemoveEntitlementTypeDeletesTheTypeAndItsLinksOnly()
		{
			EntitlementType p_objOther = new EntitlementType { Code = "OTHER" };
			p_objOther.ManageEntitlementType(Links(1, "A", "GOLD"));
			EntitlementType p_objType = new EntitlementType { EntitlementTypeKey = 21 };
			p_objType.LoadByKey();
			Assert.True(p_objType.RemoveEntitlementType().IsSuccess);
			Assert.Equal(0, Db("SELECT * FROM EntitlementType WHERE EntitlementTypeKey = 21").Rows.Count);
			Assert.Equal("", LinkCodes(21));
			// The other type's GOLD link survives the removal.
			Assert.Equal("GOLD", LinkCodes(p_objOther.EntitlementTypeKey));
			Assert.Empty(p_objType.EntitlementTypeRebateGroups);
		}

		[Fact]
		public void GetLatestRebateGroupsTakesNewestVersionAsOfDateAndFiltersCode()
		{
			DataTable p_dtRows = null;
			// As of 2022-01-01 only keys 11 and 13 are listed; an empty date takes the newest
			// version of every code.
			Assert.True(new RebateGroupCollection().GetLatestRebateGroups("", "2022-01-01", ref p_dtRows).IsSuccess);
			Assert.Equal(new object[] { 11, 13 }, p_dtRows.Rows.Cast<DataRow>().Select(p_drRow => p_drRow["gcRebateGroupKey"]));

			p_dtRows = null;
			// ref lets the method fill a table that starts as null.
			new RebateGroupCollection().GetLatestRebateGroups("", "", ref p_dtRows);
			Assert.Equal(new object[] { 14, 12, 13 }, p_dtRows.Rows.Cast<DataRow>().Select(p_drRow => p_drRow["gcRebateGroupKey"]));
			Assert.Equal("Gold rebate 2024", p_dtRows.Rows[1]["gcDescription"]);

			// The rows are cleared but the table is kept, to check that the method fills an
			// existing table and that the code filter leaves only SILVER.
			p_dtRows.Rows.Clear();
			new RebateGroupCollection().GetLatestRebateGroups("SILVER", "", ref p_dtRows);
			Assert.Equal("SILVER", p_dtRows.Rows.Cast<DataRow>().Single()["gcRebateGroupCode"]);
		}

		[Fact]
		public void CollectionLoadsInTheOrderSet()
		{
			new EntitlementType { Code = "ZED" }.ManageEntitlementType(Links());
			new EntitlementType { Code = "ABLE" }.ManageEntitlementType(Links());
			EntitlementTypeCollection p_objTypes = new EntitlementTypeCollection();
			// SetOrderBy must come before each Load; the second Load reverses the order.
			p_objTypes.SetOrderBy("Code", OrderByDirection.ASC);
			p_objTypes.Load();
			Assert.Equal(new[] { "ABLE", "STAFF", "ZED" }, p_objTypes.Select(p_objType => p_objType.Code));
			p_objTypes.SetOrderBy("Code", OrderByDirection.DESC);
			p_objTypes.Load();
			Assert.Equal(new[] { "ZED", "STAFF", "ABLE" }, p_objTypes.Select(p_objType => p_objType.Code));
		}
	}
}
