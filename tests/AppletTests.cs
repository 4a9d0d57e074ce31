/*
 * Drives the running billing pages over HTTP as users would, and checks both the command lines
 * each response answers and the rows left in the database. A Browser keeps one cookie session, so
 * a second Browser acts as a separate user. The tests post events such as OnClickNode,
 * OnClickContextMenuAddEntitlementType and OnSaveEntitlementType in the order a user clicks,
 * because each step works on the applet state that the previous request left in that session. Test
 * rows are written straight into src/App_Data/billing.db under fresh random codes, and the
 * assertions rely on the server pages showing that same data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Welririx.Core.Data;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>
	/// A user's browser session against the started program (127.0.0.1:$PORT): each call answers the
	/// response's command lines, and Html keeps the whole page.
	/// </summary>
	internal class Browser
	{
		/// <summary>
		/// The cookie container carries the session from call to call, so a selected node or an
		/// open edit survives into the next request; PORT falls back to 8080 when it is unset.
		/// </summary>
		private readonly HttpClient m_hcClient = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
		{
			BaseAddress = new Uri("http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080") + "/")
		};

		/// <summary>
		/// Holds the whole body of the last response, for checks on rendered markup, while Get and
		/// Post answer only the command part.
		/// </summary>
		public string Html { get; private set; }

		public string Get(string p_sUrl)
		{
			// Blocking on Result keeps every call strictly in sequence, which the stateful page
			// flow needs.
			return Read(m_hcClient.GetAsync(p_sUrl).Result);
		}

		/// <summary>
		/// Posts p_sEvent to the page with fields given as "name=value".
		/// </summary>
		public string Post(string p_sPage, string p_sEvent, params string[] p_sFields)
		{
			// Split with a limit of 2 keeps any later '=' in the value, so "a=b=c" posts field a
			// with the value "b=c"; every field must contain at least one '='.
			IEnumerable<KeyValuePair<string, string>> p_lsFields = p_sFields.Select(p_sField => p_sField.Split(new[] { '=' }, 2))
				.Select(p_sPair => new KeyValuePair<string, string>(p_sPair[0], p_sPair[1]));
			// The event always goes last, under the form name "event", which Grid's Add and Delete
			// buttons also post.
			p_lsFields = p_lsFields.Concat(new[] { new KeyValuePair<string, string>("event", p_sEvent) });
			return Read(m_hcClient.PostAsync(p_sPage, new FormUrlEncodedContent(p_lsFields)).Result);
		}

		private string Read(HttpResponseMessage p_hrResponse)
		{
			// Html is set before the status assertion, so it still holds the body when a response
			// fails.
			Html = p_hrResponse.Content.ReadAsStringAsync().Result;
			Assert.Equal(HttpStatusCode.OK, p_hrResponse.StatusCode);
			// Cuts from the commands block to the end of the page; a page without that block makes
			// IndexOf return -1 and Substring throw.
			return Html.Substring(Html.IndexOf("<pre id=\"commands\">"));
		}
	}

	/// <summary>
	/// The applet's jobs over HTTP, as a user drives the page.
	/// </summary>
	public class AppletTests
	{
		private const string m_PAGE = "ManageEntitlementType.aspx";
		private const string m_POPUP = "RebateGroupPopup.aspx";
		/// <summary>
		/// Prefix of the field names inside the EntitlementTypeInformation user control.
		/// </summary>
		private const string m_INFO = "EntitlementTypeInformation$";
		/// <summary>
		/// Follows Grid's UniqueID$deleted field name; the caller appends the row key to delete.
		/// </summary>
		private const string m_GRIDDeleted = m_INFO + "EntitlementTypeRebateGroupsGrid$gdEntitlementTypeRebateGroups$deleted=";
		/// <summary>
		/// The tree's posted field; the value is a node id, either a type key or rNode for the
		/// root.
		/// </summary>
		private const string m_TREE = "trEntitlementTypeTree=";
		private readonly Browser m_brUser = new Browser();

		public AppletTests()
		{
			// xUnit makes a new instance for each test, so every test resets the static connection
			// string that ComponentTests also sets.
			DataConnection.ConnectionString = "Data Source=" + Path.Combine(ComponentTests.Root, "src", "App_Data", "billing.db");
		}

		private static string NewCode()
		{
			// Gives T plus eight upper-case hex digits, such as T3F9A0C1B, so codes never match
			// rows left behind by earlier runs, which stay in the file.
			return "T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
		}

		/// <summary>
		/// A saved type with the given links, written straight to the database.
		/// </summary>
		private static int NewType(string p_sCode, params string[] p_sRebateGroups)
		{
			// Opened without a transaction, so each insert commits on its own.
			using(DataConnection p_dcConnection = new DataConnection())
			{
				// Execute answers last_insert_rowid, so p_iKey is the new type's key, and the
				// links below use it.
				int p_iKey = p_dcConnection.Execute("INSERT INTO EntitlementType (Code, Description) VALUES (@p0, 'Test type')", p_sCode);
				foreach(string p_sGroup in p_sRebateGroups)
				{
					p_dcConnection.Execute("INSERT INTO EntitlementTypeRebateGroup (EntitlementTypeKey, RebateGroupCode) VALUES (@p0, @p1)", p_iKey, p_sGroup);
				}
				return p_iKey;
			}
		}

		private static string Links(int p_iKey)
		{
			// Lists the type's linked rebate group codes, sorted and comma-joined; answers "" when
			// there are none.
			return string.Join(",", ComponentTests.Db("SELECT RebateGroupCode FROM EntitlementTypeRebateGroup WHERE EntitlementTypeKey = @p0 " +
				"ORDER BY RebateGroupCode", p_iKey).Rows.Cast<DataRow>().Select(p_drRow => p_drRow[0]));
		}

		private static string Buttons(string p_sLines)
		{
			// Collects each btnX True/False pair in order, so "btnSave True … btnEdit False"
			// becomes "Save True,Edit False".
			return string.Join(",", Regex.Matches(p_sLines, "btn(\\w+) (True|False)").Cast<Match>().Select(p_mMatch => p_mMatch.Groups[1] + " " + p_mMatch.Groups[2]));
		}

		/// <summary>
		/// Opens the popup, shows it and closes it with the row of that rebate group key selected ("" for none).
		/// </summary>
		private string Pick(string p_sRebateGroupKey)
		{
			// The add event must answer OpenPopup before the popup page is fetched and then closed
			// with its selection posted.
			Assert.Contains("OpenPopup /" + m_POPUP, m_brUser.Post(m_PAGE, "OnClickAddEntitlementTypeRebateGroup"));
			m_brUser.Get(m_POPUP);
			return m_brUser.Post(m_POPUP, "OnClickCloseRebateGroupPopup", "gdRebateGroups$selected=" + p_sRebateGroupKey);
		}

		private string ViewAndEdit(int p_iKey)
		{
			// The user parameter picks the access: admin gets the context menus and edit rights.
			m_brUser.Get(m_PAGE + "?user=admin");
			m_brUser.Post(m_PAGE, "OnClickNode", m_TREE + p_iKey);
			// Starts the page, views the node, then presses Edit, and answers the command lines of
			// the edit.
			return m_brUser.Post(m_PAGE, "InfoEditButtonClicked");
		}

		[Fact]
		public void StartListsTypesInCodeOrderWithTheMenusOfTheUsersAccess()
		{
			string p_sCode = NewCode();
			NewType(p_sCode);
			string p_sLines = m_brUser.Get(m_PAGE + "?user=admin");
			Assert.Contains("TabTitle Manage Entitlement Types", p_sLines);
			Assert.Contains("CmdAddRootTreeNode trEntitlementTypeTree [rNode", p_sLines);
			// Captures the code that follows each child node's numeric key.
			List<string> p_lsCodes = Regex.Matches(p_sLines, "CmdAddTreeNode trEntitlementTypeTree rNode \\[\\d+ \"(\\w+)\"").Cast<Match>()
				.Select(p_mMatch => p_mMatch.Groups[1].Value).ToList();
			// One node per table row, so every type is listed, not only the one this test added.
			Assert.Equal(ComponentTests.Db("SELECT Code FROM EntitlementType").Rows.Count, p_lsCodes.Count);
			// Ordinal comparison, so the codes must arrive in plain character order.
			Assert.Equal(p_lsCodes.OrderBy(p_sNode => p_sNode, StringComparer.Ordinal), p_lsCodes);
			Assert.Contains("{\"Modify " + p_sCode + "\"=OnClickContextMenuModifyEntitlementType, \"Remove " + p_sCode +
				"\"=OnClickContextMenuRemoveEntitlementType}", p_sLines);
			Assert.Contains("rNode True {\"Create Entitlement Type\"=OnClickContextMenuAddEntitlementType}", p_sLines);

			// A new Browser is a new session: the viewer sees the codes but gets no OnClick menu
			// handlers.
			p_sLines = new Browser().Get(m_PAGE + "?user=viewer");
			Assert.Contains("\"" + p_sCode + "\"", p_sLines);
			Assert.DoesNotContain("=OnClick", p_sLines);
		}

		[Fact]
		public void StartWithNoTypesSaysTheRootHasNoMoreNodes()
		{
			using(DataConnection p_dcConnection = new DataConnection())
			{
				// Moves every type into a temp table and empties the real one. The finally block
				// puts them back even when the assertion fails, and it must use this same
				// connection because the temp table exists only there.
				p_dcConnection.Execute("CREATE TEMP TABLE Kept AS SELECT * FROM EntitlementType; DELETE FROM EntitlementType");
				try
				{
					Assert.Contains("CmdNoMoreTreeNodes trEntitlementTypeTree rNode", m_brUser.Get(m_PAGE + "?user=admin"));
				}
				finally
				{
					p_dcConnection.Execute("INSERT INTO EntitlementType SELECT * FROM temp.Kept");
				}
			}
		}

		[Fact]
		public void ViewShowsTheTypeAndItsLatestLinksReadOnly()
		{
			string p_sCode = NewCode();
			int p_iKey = NewType(p_sCode, "GOLD");
			m_brUser.Get(m_PAGE + "?user=admin");
			string p_sLines = m_brUser.Post(m_PAGE, "OnClickNode", m_TREE + p_iKey);
			Assert.Contains("SwapView uccRebateInfo ~/EntitlementTypeInformation.ascx", p_sLines);
			Assert.Contains("SwapView EntitlementTypeInformation_uccEntitlementTypeRebateGroups ~/EntitlementTypeRebateGroupsGrid.ascx", p_sLines);
			Assert.Contains("value=\"" + p_sCode + "\"", m_brUser.Html);
			// The link grid shows the GOLD link with its latest description.
			Assert.Contains("<td>1001</td><td>GOLD</td><td>Gold rebate 2024</td>", m_brUser.Html);
			// No Add button appears while a type is only viewed.
			Assert.DoesNotContain(">Add</button>", m_brUser.Html);
			Assert.Contains("EntitlementTypeInformation_ebDescription enabled False", p_sLines);
			// While a type is viewed, only Edit reads False; the root node and the viewer's
			// session give all three as True.
			Assert.Equal("Save True,Edit False,Cancel True", Buttons(p_sLines));

			Assert.Equal("Save True,Edit True,Cancel True", Buttons(m_brUser.Post(m_PAGE, "OnClickNode", m_TREE + "rNode")));
			Assert.Contains("~/EntitlementTypeBlank.ascx", m_brUser.Post(m_PAGE, "OnClickNode", m_TREE + "rNode"));

			Browser p_brViewer = new Browser();
			p_brViewer.Get(m_PAGE + "?user=viewer");
			Assert.Equal("Save True,Edit True,Cancel True", Buttons(p_brViewer.Post(m_PAGE, "OnClickNode", m_TREE + p_iKey)));
		}

		[Fact]
		public void CreateSavesANewTypeAndRefusesADuplicateCode()
		{
			string p_sCode = NewCode();
			m_brUser.Get(m_PAGE + "?user=admin");
			m_brUser.Post(m_PAGE, "OnClickContextMenuAddEntitlementType", m_TREE + "rNode");
			string p_sLines = m_brUser.Post(m_PAGE, "OnSaveEntitlementType", m_INFO + "ebEntitlementTypeCode=" + p_sCode,
				m_INFO + "ebDescription=Created", m_INFO + "ebEffectiveDate=2026-01-01", m_INFO + "cbActiveMultipleAccounts=on");
			DataRow p_drType = ComponentTests.Db("SELECT * FROM EntitlementType WHERE Code = @p0", p_sCode).Rows[0];
			Assert.True((long)p_drType["EntitlementTypeKey"] > 1);
			Assert.Equal("Created|2026-01-01|1", p_drType["Description"] + "|" + p_drType["EffectiveDate"] + "|" + p_drType["ActiveMultipleAccounts"]);
			Assert.Contains("CmdResetNode trEntitlementTypeTree rNode", p_sLines);
			// The reset tree lists the new node under its saved key.
			Assert.Contains("rNode [" + p_drType["EntitlementTypeKey"] + " \"" + p_sCode + "\"", p_sLines);
			// Once the type is saved, the code field is locked.
			Assert.Contains("EntitlementTypeInformation_ebEntitlementTypeCode enabled False", p_sLines);
			Assert.Equal("Save True,Edit False,Cancel True", Buttons(p_sLines));
			Assert.Contains("IsClean True", p_sLines);

			m_brUser.Post(m_PAGE, "OnClickContextMenuAddEntitlementType", m_TREE + "rNode");
			// The same code again is refused with a message, and the first row's description stays
			// unchanged.
			p_sLines = m_brUser.Post(m_PAGE, "OnSaveEntitlementType", m_INFO + "ebEntitlementTypeCode=" + p_sCode, m_INFO + "ebDescription=Again");
			Assert.Contains("Message This entitlement type code already exists.", p_sLines);
			Assert.Equal("Created", ComponentTests.Db("SELECT Description FROM EntitlementType WHERE Code = @p0", p_sCode).Rows.Cast<DataRow>().Single()[0]);
		}

		[Fact]
		public void ModifyUpdatesTheTypeAndKeepsItsCode()
		{
			string p_sCode = NewCode();
			int p_iKey = NewType(p_sCode);
			m_brUser.Get(m_PAGE + "?user=admin");
			// Modify puts the focus on the effective date rather than the code.
			Assert.Contains("CmdSetFocus EntitlementTypeInformation_ebEffectiveDate", m_brUser.Post(m_PAGE, "OnClickContextMenuModifyEntitlementType", m_TREE + p_iKey));
			// Only the description is posted; the saved code must remain as it was.
			Assert.DoesNotContain("Message", m_brUser.Post(m_PAGE, "OnSaveEntitlementType", m_INFO + "ebDescription=Modified"));
			DataRow p_drType = ComponentTests.Db("SELECT * FROM EntitlementType WHERE EntitlementTypeKey = @p0", p_iKey).Rows[0];
			Assert.Equal(p_sCode + " Modified", p_drType["Code"] + " " + p_drType["Description"]);
		}

		[Fact]
		public void EditEnablesAllButTheCodeAndTheGridsAddAndDelete()
		{
			string p_sLines = ViewAndEdit(NewType(NewCode(), "GOLD"));
			Assert.Contains("EntitlementTypeInformation_ebDescription enabled True", p_sLines);
			// The code box is enabled and then disabled again later in the same answer, so its
			// last state is locked.
			Assert.True(p_sLines.LastIndexOf("ebEntitlementTypeCode enabled False") > p_sLines.IndexOf("ebEntitlementTypeCode enabled True"));
			Assert.Contains(">Add</button>", m_brUser.Html);
			Assert.Contains(">Delete (", m_brUser.Html);
			Assert.Equal("Save False,Edit True,Cancel False", Buttons(p_sLines));
		}

		[Fact]
		public void CancelShowsTheBlankView()
		{
			ViewAndEdit(NewType(NewCode()));
			string p_sLines = m_brUser.Post(m_PAGE, "OnClickCancelNodeInformation");
			Assert.Contains("SwapView uccRebateInfo ~/EntitlementTypeBlank.ascx", p_sLines);
			Assert.Equal("Save True,Edit True,Cancel True", Buttons(p_sLines));
			// The blank view no longer renders the code field.
			Assert.DoesNotContain("ebEntitlementTypeCode", m_brUser.Html);
		}

		[Fact]
		public void RemoveRefusesATypeWithContactsAndDeletesOneWithout()
		{
			m_brUser.Get(m_PAGE + "?user=admin");
			// Type 21 must have entitlement contacts in this database, so removal is refused and
			// the row stays.
			Assert.Contains("Message This entitlement type is used by entitlement contacts and cannot be removed.",
				m_brUser.Post(m_PAGE, "OnClickContextMenuRemoveEntitlementType", m_TREE + "21"));
			Assert.Equal(1, ComponentTests.Db("SELECT * FROM EntitlementType WHERE EntitlementTypeKey = 21").Rows.Count);

			string p_sCode = NewCode();
			int p_iKey = NewType(p_sCode, "GOLD");
			string p_sLines = m_brUser.Post(m_PAGE, "OnClickContextMenuRemoveEntitlementType", m_TREE + p_iKey);
			Assert.Equal(0, ComponentTests.Db("SELECT * FROM EntitlementType WHERE EntitlementTypeKey = @p0", p_iKey).Rows.Count);
			// Removing the type also deletes its links.
			Assert.Equal("", Links(p_iKey));
			Assert.Contains("CmdResetNode trEntitlementTypeTree rNode", p_sLines);
			// The reset tree still lists STAFF and drops the removed code.
			Assert.Contains("\"STAFF\"", p_sLines);
			Assert.DoesNotContain(p_sCode, p_sLines);
			Assert.Contains("SwapView uccRebateInfo ~/EntitlementTypeBlank.ascx", p_sLines);
		}

		[Fact]
		public void ANewStartCleansUpTheOldApplet()
		{
			ViewAndEdit(NewType(NewCode()));
			string p_sLines = m_brUser.Get(m_PAGE + "?user=admin");
			// Starting again with an edit open answers a cleanup of the applet state and shows no
			// edit form.
			Assert.Contains("CleanUpStateSettings Welririx.Billing.ManageEntitlementTypeApplet", p_sLines);
			Assert.DoesNotContain("ebEntitlementTypeCode", m_brUser.Html);
		}

		[Fact]
		public void AddLinkThroughThePopup()
		{
			ViewAndEdit(NewType(NewCode(), "GOLD"));
			Assert.Contains("OpenPopup /" + m_POPUP, m_brUser.Post(m_PAGE, "OnClickAddEntitlementTypeRebateGroup"));
			m_brUser.Get(m_POPUP);
			Assert.Contains("<tr><td>14</td><td>BRONZE</td>", m_brUser.Html);
			Assert.Contains("<tr><td>12</td><td>GOLD</td><td>Gold rebate 2024</td>", m_brUser.Html);
			// Rebate group key 11 is not among the popup's rows.
			Assert.DoesNotContain("<td>11</td>", m_brUser.Html);
			// Row 13 is added as a link in mode A, which ComponentTests shows is inserted on save.
			Assert.Contains("[1 A SILVER Silver rebate 1002]", m_brUser.Post(m_POPUP, "OnClickCloseRebateGroupPopup", "gdRebateGroups$selected=13"));

			// Picking a group that is already linked gives a message; an empty selection refreshes
			// no grid.
			Assert.Contains("Message This rebate group is already associated with the entitlement type.", Pick("12"));
			Assert.DoesNotContain("RefreshGrid", Pick(""));
			m_brUser.Post(m_PAGE, "OnClickDeleteEntitlementTypeRebateGroup", m_GRIDDeleted + "1001");
			// After the saved GOLD row is deleted, picking GOLD again is accepted and shows that
			// row back in mode N.
			Assert.Matches("\\[\\d+ N GOLD Gold rebate 2024 1001\\]", Pick("12"));
		}

		[Fact]
		public void DeleteTagsASavedLinkAndDropsAnUnsavedOne()
		{
			int p_iKey = NewType(NewCode(), "GOLD");
			ViewAndEdit(p_iKey);
			Pick("13");
			// Deleting the saved GOLD row removes it from the answer; deleting the unsaved SILVER
			// row drops it as well, and the save then leaves no links.
			string p_sLines = m_brUser.Post(m_PAGE, "OnClickDeleteEntitlementTypeRebateGroup", m_GRIDDeleted + "1001");
			Assert.Contains("SILVER", p_sLines);
			Assert.DoesNotContain("GOLD", p_sLines);
			Assert.DoesNotContain("SILVER", m_brUser.Post(m_PAGE, "OnClickDeleteEntitlementTypeRebateGroup", m_GRIDDeleted + "1002"));
			m_brUser.Post(m_PAGE, "OnSaveEntitlementType");
			Assert.Equal("", Links(p_iKey));
		}

		[Fact]
		public void SaveWritesTheLinksOfAModifiedAndOfANewType()
		{
			int p_iKey = NewType(NewCode(), "GOLD");
			ViewAndEdit(p_iKey);
			Pick("13");
			m_brUser.Post(m_PAGE, "OnClickDeleteEntitlementTypeRebateGroup", m_GRIDDeleted + "1001");
			m_brUser.Post(m_PAGE, "OnSaveEntitlementType");
			// The save inserts the added link and deletes the removed one, so SILVER is the only
			// link left.
			Assert.Equal("SILVER", Links(p_iKey));
			m_brUser.Post(m_PAGE, "OnClickNode", m_TREE + p_iKey);
			Assert.Contains("<tr><td>1001</td><td>SILVER</td>", m_brUser.Html);
			Assert.DoesNotContain("GOLD", m_brUser.Html);

			string p_sCode = NewCode();
			// The new type is not saved yet when its link is picked; the link is written together
			// with the type.
			m_brUser.Post(m_PAGE, "OnClickContextMenuAddEntitlementType", m_TREE + "rNode");
			Pick("14");
			m_brUser.Post(m_PAGE, "OnSaveEntitlementType", m_INFO + "ebEntitlementTypeCode=" + p_sCode);
			int p_iNewKey = Convert.ToInt32(ComponentTests.Db("SELECT EntitlementTypeKey FROM EntitlementType WHERE Code = @p0", p_sCode).Rows[0][0]);
			Assert.Equal("BRONZE", Links(p_iNewKey));
			m_brUser.Post(m_PAGE, "OnClickNode", m_TREE + p_iNewKey);
			// Viewing the new type shows its one link in the grid.
			Assert.Contains("<tr><td>1001</td><td>BRONZE</td>", m_brUser.Html);
		}
	}
}
