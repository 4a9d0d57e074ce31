/*
 * Runs a web page for keeping entitlement types and the rebate groups linked to each one. A tree
 * lists every type under one root node, and each node gets a context menu gated by user access
 * checks. Clicking a node or a menu item loads the one shared IEntitlementType kept in CompList,
 * swaps the detail and grid views, and sends client commands that set buttons, focus and enabled
 * states. The linked rebate groups are edited in a DataTable held in page state, where a mode
 * column tracks added, restored and deleted rows. Saving passes that table to
 * ManageEntitlementType and then rebuilds the tree and grid.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data;
using Welririx.Core.Business;
using System.Web.UI;
using System.Data;
using Welririx.UI.Web.Events;

namespace Welririx.Billing
{
	public class ManageEntitlementTypeApplet : ChildVisualApplet
	{
		#region Tree Context Menu methods
		/// <summary>
		/// Puts the page into create mode: it clears the shared entitlement type, shows the
		/// information page and the rebate-groups grid view, focuses the code box, and starts a
		/// fresh grid table. Each step runs only if all earlier steps succeeded, so the first
		/// failure stops the rest.
		/// </summary>
		public Result OnClickContextMenuAddEntitlementType()
		{
			Result result = Result.Success;
			// Every handler reads this same instance, which SetDefaultValues registers in CompList
			// under m_ENTITLEMENTTYPE; a null here means it was never registered.
			IEntitlementType p_objEntitlementType = CompList.GetByID(m_ENTITLEMENTTYPE) as IEntitlementType;
			if(p_objEntitlementType != null)
			{
				// 1. Clear the EntitlementType if it still has value
				result += p_objEntitlementType.Clear();
				// 2. Change the data container
				if(result.IsSuccess)
				{
					result += SwapPageInContainer(m_ENTITLEMENTTYPEINFORMATIONPage);
				}
				// 3. Change the User Control Container
				if(result.IsSuccess)
				{
					// The rebate-groups sub-view has to be swapped in before the grid is rendered
					// below, because RenderEntitlementTypeRebateGroupsGrid finds the Grid control
					// by id and fails with NOTFOUNDControl if it is absent.
					result += this.SwapView(this.GetDecoratedName(m_ENTITLEMENTTYPEREBATEGROUPSUserControlContainer),
						this.PagePath + @"/" + m_ENTITLEMENTTYPEREBATEGROUPSGRIDPage);
				}
				// 4. Set the focus on Entitlement Type Code edit box
				if(result.IsSuccess)
				{
					result += Page.AddCommand(new CmdSetFocus(this.GetDecoratedName(m_ENTITLEMENTTYPECODEEditBox)));
				}
				if(result.IsSuccess)
				{
					// The old state table is dropped first, so grid edits left over from another
					// type are not carried into the new one.
					this.ClearStateValue(m_SVENTITLEMENTREBATEGROUP);
					result += RenderEntitlementTypeRebateGroupsGrid(p_objEntitlementType);
				}
				// lastly, change the state of buttons
				if(result.IsSuccess)
				{
					// Flags mean "disabled": false enables Save and Cancel, and true disables Edit
					// while the form is being filled in.
					result += ChangeButtonState(false, true);
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, 
					ResultSeverity.Error, "Null object " + m_ENTITLEMENTTYPE + " in CompList in " + 
					"OnClickContextMenuAddRebateGroup().");
			}
			return result;
		}

		/// <summary>
		/// Loads the type whose tree node was right-clicked and opens it for editing with the code
		/// locked. If the root node was clicked, no data is loaded, but the buttons are still
		/// switched to editing state at the end.
		/// </summary>
		public Result OnClickContextMenuModifyEntitlementType()
		{
			Result result = Result.Success;
			IEntitlementType p_objEntitlementType = CompList.GetByID(m_ENTITLEMENTTYPE) as 
				IEntitlementType;
			if(p_objEntitlementType != null)
			{
				// 1. Get the data in the selected node (Entitlement Type key) from state
				string p_sEntitlementTypeSelectedNode = NullDefault.StringDefault;
				result += GetSelectedNode(out p_sEntitlementTypeSelectedNode);
				// The root node id is not an entitlement type key, so loading is skipped for it.
				if(result.IsSuccess && !p_sEntitlementTypeSelectedNode.Equals(m_ROOTNODEID))
				{
					// 2. Clear the EntitlementType if it still has value
					result += p_objEntitlementType.Clear();
					if(result.IsSuccess)
					{
						// Node ids are the keys written by RenderEntitlementTypesTree, so casting
						// the id back to int gives the key to load.
						p_objEntitlementType.EntitlementTypeKey = 
							Converter.CastToInt(p_sEntitlementTypeSelectedNode);
						result += p_objEntitlementType.LoadByKey();
						// 3. Change the data container
						if(result.IsSuccess)
						{
							result += SwapPageInContainer(m_ENTITLEMENTTYPEINFORMATIONPage);
						}
						// 4. Disable the Entitlement Type Code edit box
						if(result.IsSuccess)
						{
							// An existing type keeps its code; only the other fields are opened
							// for editing, so focus goes to the effective date instead.
							result += Page.AddCommand(new CmdSetControlAttribute(
								this.GetDecoratedName(m_ENTITLEMENTTYPECODEEditBox), "enabled", false));
						}
						// 5. Change the User Control Container
						if(result.IsSuccess)
						{
							result += this.SwapView(this.GetDecoratedName(m_ENTITLEMENTTYPEREBATEGROUPSUserControlContainer),
								this.PagePath + @"/" + m_ENTITLEMENTTYPEREBATEGROUPSGRIDPage);
						}
						// 6. Set the focus on Effective Date edit box
						if(result.IsSuccess)
						{
							result += Page.AddCommand(new CmdSetFocus(
								this.GetDecoratedName(m_EFFECTIVEDATEEditBox)));
						}
						if(result.IsSuccess)
						{
							this.ClearStateValue(m_SVENTITLEMENTREBATEGROUP);
							result += RenderEntitlementTypeRebateGroupsGrid(p_objEntitlementType);
						}
					}
				}
				// lastly, change the state of buttons
				if(result.IsSuccess)
				{
					// This sits outside the selected-node check, so it also runs when the root
					// node was the target.
					result += ChangeButtonState(false, true);
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, 
					ResultSeverity.Error, "Null object " + m_ENTITLEMENTTYPE + " in CompList in " + 
					"OnClickContextMenuModifyRebateGroup().");
			}
			return result;
		}

		/// <summary>
		/// Deletes the right-clicked type, but only when it has no linked entitlement contacts;
		/// otherwise a localized message is shown and nothing changes. The root node, a failed
		/// load, or a null component all return without any message.
		/// </summary>
		public Result OnClickContextMenuRemoveEntitlementType()
		{
			Result result = Result.Success;
			IEntitlementType p_objEntitlementType = CompList.GetByID(m_ENTITLEMENTTYPE) as 
				IEntitlementType;
			if(p_objEntitlementType != null)
			{
				// 1. Get the data in the selected node (Entitlement Type key) from state
				string p_sEntitlementTypeSelectedNode = NullDefault.StringDefault;
				result += GetSelectedNode(out p_sEntitlementTypeSelectedNode);
				if(result.IsSuccess && !p_sEntitlementTypeSelectedNode.Equals(m_ROOTNODEID))
				{
					p_objEntitlementType.EntitlementTypeKey = 
						Converter.CastToInt(p_sEntitlementTypeSelectedNode);
					result += p_objEntitlementType.LoadByKey();
					if(result.IsSuccess)
					{
						// Any linked contact blocks removal; the type is loaded first so that its
						// EntitlementContacts are filled for this count.
						if(p_objEntitlementType.EntitlementContacts.Count > 0)
						{
							result += DisplayMessage(m_ASSOCIATEDENTITLEMENTCONTACTS);
						}
						else
						{
							result += p_objEntitlementType.RemoveEntitlementType();
							if(result.IsSuccess)
							{
								// The tree is reset to its root and rebuilt, so the removed type's
								// node disappears; both arguments true then disable Save, Cancel
								// and Edit.
								result += Page.AddCommand(new CmdResetNode(
									m_ENTITLEMENTTYPETree, m_ROOTNODEID));
							}
						
							if(result.IsSuccess)
							{
								result += RenderEntitlementTypesTree();
							}
							if(result.IsSuccess)
							{
								result += ChangeButtonState(true, true);
							}
							// 2. Change the bottom container
							if(result.IsSuccess)
							{
								result += SwapPageInContainer(m_ENTITLEMENTTYPEBLANKPage);
								this.ClearStateValue(m_SVENTITLEMENTREBATEGROUP);
							}
						}
					}
				}
			}
			return result;
		}
		#endregion

		#region Container Button Methods
		/// <summary>
		/// Switches a loaded type from read-only to edit mode. All fields are enabled first and the
		/// code box is disabled after, so the code stays locked. The grid table is rebuilt from the
		/// loaded object, which drops unsaved grid changes.
		/// </summary>
		public Result InfoEditButtonClicked()
		{
			Result result = Result.Success;
			// enable the controls
			result += EnableOrDisableControls(true);

			// disable the entitlement type box
			result += Page.AddCommand(new CmdSetControlAttribute(
				this.GetDecoratedName(m_ENTITLEMENTTYPECODEEditBox), "enabled", false));
			// Returns the naming prefix of the code edit box; adding the container id to it gives
			// the decorated id of the rebate-groups container.
			string p_sDecoratedName = FindDecoratedName();
			if(result.IsSuccess)
			{
				result += this.SwapView(p_sDecoratedName + m_ENTITLEMENTTYPEREBATEGROUPSUserControlContainer,
					this.PagePath + @"/" + m_ENTITLEMENTTYPEREBATEGROUPSGRIDPage);
			}

			if(result.IsSuccess)
			{
				// Turns on the grid's add and delete abilities; OnClickNode and the save path turn
				// them off again.
				result += EnableOrDisableETRebateGroupsGrid(true);
			}
			if(result.IsSuccess)
			{
				// Render the Rebate Groups Grid
				IEntitlementType p_objEntitlementType = CompList.GetByID(m_ENTITLEMENTTYPE) as
					IEntitlementType;
				if(p_objEntitlementType != null)
				{
					this.ClearStateValue(m_SVENTITLEMENTREBATEGROUP);
					result += RenderEntitlementTypeRebateGroupsGrid(p_objEntitlementType);
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
						"Null object " + m_ENTITLEMENTTYPE + " in CompList in " + 
						"InfoEditButtonClicked().");
				}
			}
			if(result.IsSuccess)
			{
				result += ChangeButtonState(false, true);
			}
			return result;
		}
		/// <summary>
		/// Abandons the current edit: it clears the shared object, shows the blank page, disables
		/// Save, Cancel and Edit, and drops the grid table from state.
		/// </summary>
		public Result OnClickCancelNodeInformation()
		{
			Result result = Result.Success;
			IEntitlementType p_objEntitlementType = CompList.GetByID(m_ENTITLEMENTTYPE) as
				IEntitlementType;
			if(p_objEntitlementType != null)
			{
				result += p_objEntitlementType.Clear();
				if(result.IsSuccess)
				{
					result += SwapPageInContainer(m_ENTITLEMENTTYPEBLANKPage);
				}
				if(result.IsSuccess)
				{
					result += ChangeButtonState(true, true);
					this.ClearStateValue(m_SVENTITLEMENTREBATEGROUP);
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, 
					ResultSeverity.Error, "Null object " + m_ENTITLEMENTTYPE + " in CompList in " + 
					"OnClickCancelNodeInformation().");
			}
			return result;
		}

		/// <summary>
		/// Saves the shared entitlement type together with its rebate-group table from state. A
		/// duplicate code is checked only for a new type. After a successful save the tree is
		/// rebuilt and the form returns to read-only, with Edit enabled.
		/// </summary>
		public Result OnSaveEntitlementType()
		{
			Result result = Result.Success;
			IEntitlementType p_objEntitlementType = CompList.GetByID(m_ENTITLEMENTTYPE) as IEntitlementType;
			if(p_objEntitlementType != null)
			{
				// 1. Verify if entitlement type code already exist when saving new information
				bool p_bIsDuplicateCode = false;
				// A key of 1 or less is treated as not yet stored; new grid rows use the same
				// convention, with 1 as their placeholder key.
				if(p_objEntitlementType.EntitlementTypeKey <= 1)	
				{
					// A lookup failure turns result into a failure, and the save is then skipped.
					result += CheckForExistingEntitlementTypeCode(p_objEntitlementType.Code, out p_bIsDuplicateCode);
				}
				// 2. If it is not a duplicate file then we save the information to the database
				if(result.IsSuccess)
				{
					if(p_bIsDuplicateCode)
					{
						result += DisplayMessage(m_DUPLICATEENTITLEMENTTYPECODE);
					}
					else
					{
						// ManageEntitlementType is called only when the grid table exists in
						// state; the tree refresh and button changes below run either way.
						DataTable p_dtEntitlementRebateGroups = this.GetStateValue(m_SVENTITLEMENTREBATEGROUP) as DataTable;
						if(p_dtEntitlementRebateGroups != null)
						{
							result += p_objEntitlementType.ManageEntitlementType(p_dtEntitlementRebateGroups);
						}
						if(result.IsSuccess)
						{
							// The tree is rebuilt so that a newly created type or a changed code
							// shows up, sorted by code.
							result += Page.AddCommand(new CmdResetNode(m_ENTITLEMENTTYPETree, m_ROOTNODEID));
							if(result.IsSuccess)
							{
								result += RenderEntitlementTypesTree();
								// Marks the page as having no pending changes after a successful
								// save.
								this.IsClean = true;
							}
							if(result.IsSuccess)
							{
								// Disables Save and Cancel and enables Edit, which is the
								// read-only state after a save.
								result += ChangeButtonState(true, false);
								if(result.IsSuccess)
								{
									result += EnableOrDisableControls(false);
								}
								string p_sDecoratedName = FindDecoratedName();
								if(result.IsSuccess)
								{
									result += this.SwapView(p_sDecoratedName + m_ENTITLEMENTTYPEREBATEGROUPSUserControlContainer,
										this.PagePath + @"/" + m_ENTITLEMENTTYPEREBATEGROUPSGRIDPage);
								}
								if(result.IsSuccess)
								{
									result += EnableOrDisableETRebateGroupsGrid(false);
								}
								if(result.IsSuccess)
								{
									// Rebuilds the grid table from the object as just saved,
									// replacing the state table that carried the A, N and D modes.
									result += RenderEntitlementTypeRebateGroupsGrid(p_objEntitlementType);
								}
							}
						}
					}
				}
			}
			else
			{
					result += new Result(this, ResultCodesApplet.NULLComponent,
						ResultSeverity.Error, "Null object " + m_ENTITLEMENTTYPE + " in CompList in " + 
						"OnClickSaveRebateGroup().");
			}
			return result;
		}
		#endregion

		#region Tree Methods
		/// <summary>
		/// Shows the clicked type read-only, or the blank page for the root node. Once a node is
		/// handled successfully, the page is marked clean.
		/// </summary>
		public Result OnClickNode()
		{
			Result result = Result.Success;
			IEntitlementType p_objEntitlementType = CompList.GetByID(m_ENTITLEMENTTYPE) as
				IEntitlementType;
			if(p_objEntitlementType != null)
			{
				string p_sEntitlementTypeSelectedNode = NullDefault.StringDefault;
				result += GetSelectedNode(out p_sEntitlementTypeSelectedNode);
				if(result.IsSuccess)
				{
					if(!p_sEntitlementTypeSelectedNode.Equals(m_ROOTNODEID))
					{
						p_objEntitlementType.EntitlementTypeKey = Converter.CastToInt(p_sEntitlementTypeSelectedNode);
						result += p_objEntitlementType.LoadByKey();
						if(result.IsSuccess)
						{
							result += SwapPageInContainer(m_ENTITLEMENTTYPEINFORMATIONPage);
						}
						if(result.IsSuccess)
						{
							// Uses the same access code that gates the modify menu item: without
							// it Edit stays disabled, and with it Edit is enabled. Save and Cancel
							// are disabled in both cases.
							if(!this.CurrentUser.HasAccess(34523))
							{
								result += ChangeButtonState(true, true);
							}
							else
							{
								result += ChangeButtonState(true, false);
							}
							// This call runs even if ChangeButtonState failed, because the next
							// guard comes after it.
							result += EnableOrDisableControls(false);
						}
						if(result.IsSuccess)
						{
							result += this.SwapView(this.GetDecoratedName(m_ENTITLEMENTTYPEREBATEGROUPSUserControlContainer),
								this.PagePath + @"/" + m_ENTITLEMENTTYPEREBATEGROUPSGRIDPage);
						}
						if(result.IsSuccess)
						{
							result += EnableOrDisableETRebateGroupsGrid(false);
						}
						if(result.IsSuccess)
						{
							this.ClearStateValue(m_SVENTITLEMENTREBATEGROUP);
							result += RenderEntitlementTypeRebateGroupsGrid(p_objEntitlementType);
						}
					}
					else
					{
						// With the root selected there is nothing to save or edit, so all three
						// buttons are disabled.
						result += ChangeButtonState(true, true);
						if(result.IsSuccess)
						{
							result += SwapPageInContainer(m_ENTITLEMENTTYPEBLANKPage);
						}
					}
					if(result.IsSuccess)
					{
						this.IsClean = true;
					}
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, 
					ResultSeverity.Error, "Null object " + m_ENTITLEMENTTYPE + " in CompList in " + 
					"OnClickNode().");
			}
			return result;
		}
		#endregion

		#region Grid Methods
		/// <summary>
		/// Opens the rebate-group popup applet with one empty string argument. When the popup
		/// closes, it calls OnCloseAddRebateGroupCode with its grid state.
		/// </summary>
		public Result OnClickAddEntitlementTypeRebateGroup()
		{
			Result result = Result.Success;
			object[] param = new object[]{NullDefault.StringDefault};
			result += this.CallChildApplet(m_REBATEGROUPPOPUPAPPLETMoniker,
				new EventDelegate(OnCloseAddRebateGroupCode), param);
			return result;
		}

		/// <summary>
		/// Adds the rebate group picked in the popup to the state table, or restores it if it was
		/// earlier marked "D". It does nothing when the popup returns no grid state or no selected
		/// row. Only the first selected row is used.
		/// </summary>
		public Result OnCloseAddRebateGroupCode(params object[] p_objRebateGroupCodeGridState)
		{
			Result result = Result.Success;
			if(p_objRebateGroupCodeGridState.Length > 0)
			{
				GridState p_gsRebateGroups = p_objRebateGroupCodeGridState[0] as GridState;
				if(p_gsRebateGroups != null && p_gsRebateGroups.SelectedRows.Count > 0)
				{
					// This is the popup's grid row, so its cells use the popup column names
					// gcRebateGroupCode and gcDescription, not the names in this applet's table.
					GridState.GridRow p_grRow = p_gsRebateGroups.SelectedRows[0];
					GridState p_gsEntitlementTypeRebateGroups = this.GetControlValueContaining(m_ENTITLEMENTTYPEREBATEGROUPSGrid) as GridState;
					if (p_gsEntitlementTypeRebateGroups != null)
					{
						// Get the state value for Entitlement Type Rebate Groups
						DataTable p_dtEntitlementTypeRebateGroups = this.GetStateValue(m_SVENTITLEMENTREBATEGROUP) as DataTable;
						if(p_dtEntitlementTypeRebateGroups != null)
						{
							// Single quotes are doubled so the code stays a literal inside the
							// DataTable.Select filter; a null code is matched as an empty string.
							string p_sRebateGroupCode = Converter.CastToString(p_grRow.Cells["gcRebateGroupCode"].Value);
							DataRow[] p_drFilteredRow =
								p_dtEntitlementTypeRebateGroups.Select(string.Format
								("gcRebateGroup = '{0}'", (p_sRebateGroupCode ?? string.Empty).Replace("'", "''")));
							// A match means the group is already in the table, whether it is
							// visible or marked for deletion.
							if(p_drFilteredRow.Length > 0)
							{
								// restore the row if its mode is "D"
								if(Converter.CastToString(p_drFilteredRow[0]["gcMode"]).Equals("D"))
								{
									// Finds the matched row again by its gcPrimaryKey and sets its
									// mode to "N", so the stored link is kept instead of being
									// deleted on save.
									for(int i = 0; i < p_dtEntitlementTypeRebateGroups.Rows.Count; i++)
									{
										if(Converter.CastToInt(p_dtEntitlementTypeRebateGroups.Rows[i]["gcPrimaryKey"]).Equals
											(Converter.CastToInt(p_drFilteredRow[0]["gcPrimaryKey"])))
										{
											p_dtEntitlementTypeRebateGroups.Rows[i]["gcMode"] = "N";
											break;
										}
									}
									// then refresh the grid (exclude the row whose status is deleted)
									p_dtEntitlementTypeRebateGroups.AcceptChanges();
									// The table is saved back to state after each change, so later
									// postbacks and OnSaveEntitlementType see the edit.
									this.SaveStateValue(m_SVENTITLEMENTREBATEGROUP, p_dtEntitlementTypeRebateGroups);
									result += RefreshEntitlementTypeRebateGroupsGrid(p_gsEntitlementTypeRebateGroups, p_dtEntitlementTypeRebateGroups);
								}
								else
								{
									result += DisplayMessage(m_ALREADYASSOCIATEDREBATEGROUP);
								}
							}
							else
							{
								// add the row with "A" status
								DataRow p_drNewRow = p_dtEntitlementTypeRebateGroups.NewRow();
								// Key 1 marks the link as not yet stored, which matches the save's
								// "<= 1 means new" rule and the delete handler's "> 1 means
								// stored" test. gcPrimaryKey is filled by auto-increment.
								p_drNewRow["gcEntitlementTypeRebateGroupKey"] = 1;
								p_drNewRow["gcMode"] = "A";
								p_drNewRow["gcRebateGroup"] = p_sRebateGroupCode;
								p_drNewRow["gcDescription"] = Converter.CastToString(p_grRow.Cells["gcDescription"].Value);
								p_dtEntitlementTypeRebateGroups.Rows.Add(p_drNewRow);
								// then refresh the grid
								p_dtEntitlementTypeRebateGroups.AcceptChanges();
								this.SaveStateValue(m_SVENTITLEMENTREBATEGROUP, p_dtEntitlementTypeRebateGroups);
								result += RefreshEntitlementTypeRebateGroupsGrid(p_gsEntitlementTypeRebateGroups, p_dtEntitlementTypeRebateGroups);
							}
						}
					}
					else
					{
						// error
						result += new Result(this, ResultCodesApplet.NOTFOUNDControl,
							ResultSeverity.Error, "Unable to find GridState " + m_ENTITLEMENTTYPEREBATEGROUPSGrid + 
							" in OnCloseSetRebateGroupCode().");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Shows the state table in the grid without the rows marked "D". For example, rows 1001
		/// "N", 1002 "D" and 1003 "A" display as 1001 and 1003. The table itself keeps the "D" row
		/// so the save can delete it.
		/// </summary>
		private Result RefreshEntitlementTypeRebateGroupsGrid(GridState p_gsEntitlementTypeRebateGroups,
			DataTable p_dtEntitlementTypeRebateGroups)
		{
			Result result = Result.Success;
			DataView p_dvEntitlementTypeRebateGroups = p_dtEntitlementTypeRebateGroups.DefaultView;
			// The filter is set on the table's DefaultView, so it stays on that view after this
			// call.
			p_dvEntitlementTypeRebateGroups.RowFilter = "gcMode<>'D'";
			if(result.IsSuccess)
			{
				// ToTable copies only the filtered rows, so the grid gets its own table and the
				// state table is left unfiltered.
				result += p_gsEntitlementTypeRebateGroups.AddData(p_dvEntitlementTypeRebateGroups.ToTable(), false);
				if(result.IsSuccess)
				{
					result += p_gsEntitlementTypeRebateGroups.Refresh(true);
				}
			}
			return result;
		}

		/// <summary>
		/// Removes the grid row the user deleted from the state table. The first key in DeletedKeys
		/// is taken as a gcPrimaryKey value.
		/// </summary>
		public Result OnClickDeleteEntitlementTypeRebateGroup()
		{
			Result result = Result.Success;
			GridState p_gsEntitlementTypeRebateGroup = this.GetControlValueContaining(m_ENTITLEMENTTYPEREBATEGROUPSGrid) as 
				GridState;
			if(p_gsEntitlementTypeRebateGroup != null)
			{
				if(p_gsEntitlementTypeRebateGroup.DeletedKeys.Count > 0)
				{
					// Only the first deleted key is handled.
					int p_iDeletedKey = Converter.CastToInt(p_gsEntitlementTypeRebateGroup.DeletedKeys[0]);
					// 1. Delete the row from state (if the data is already saved, then tag it 'D' 
					// so that the procedure will delete the record from database
					DataTable p_dtEntitlementRebateGroups = this.GetStateValue(m_SVENTITLEMENTREBATEGROUP) as
						DataTable;
					if(p_dtEntitlementRebateGroups != null)
					{
						if(p_dtEntitlementRebateGroups.Rows.Count > 0)
						{
							for(int i = 0; i < p_dtEntitlementRebateGroups.Rows.Count; i++)
							{
								if(Converter.CastToInt(p_dtEntitlementRebateGroups.Rows[i]["gcPrimaryKey"]).Equals(p_iDeletedKey))
								{
									// Rows with a key above 1 are already stored, so they are only
									// marked "D" for ManageEntitlementType to delete. Rows added
									// since loading carry key 1 and are dropped outright.
									if(Converter.CastToInt(p_dtEntitlementRebateGroups.Rows[i]["gcEntitlementTypeRebateGroupKey"]) > 1)
									{
										p_dtEntitlementRebateGroups.Rows[i]["gcMode"] = "D";
									}
									else
									{
										// Delete only marks the row; the AcceptChanges that
										// follows removes it from Rows. That keeps later index
										// loops from reading a deleted row, which DataRow would
										// reject.
										p_dtEntitlementRebateGroups.Rows[i].Delete();
									}
									break;
								}
							}
						}
						// 2. Refresh the grid
						p_dtEntitlementRebateGroups.AcceptChanges();
						// AcceptChanges clears DataRow row states, so the gcMode column is the
						// only change record the save sees.
						this.SaveStateValue(m_SVENTITLEMENTREBATEGROUP, p_dtEntitlementRebateGroups);
						result += RefreshEntitlementTypeRebateGroupsGrid(p_gsEntitlementTypeRebateGroup, p_dtEntitlementRebateGroups);
					}
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, 
					"Unable to find GridState " + m_ENTITLEMENTTYPEREBATEGROUPSGrid + " in " +
					"OnClickDeleteEntitlementTypeRebateGroup().");
			}
			return result;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Sends the command that creates the single root node under which
		/// RenderEntitlementTypesTree adds every type. MightHaveChildren is set so the root can be
		/// expanded.
		/// </summary>
		private Result AddRootNode()
		{
			Result result = Result.Success;
			TreeNodeWeb p_tnRoot = new TreeNodeWeb(m_ROOTNODEID, "Entitlement Type");
			p_tnRoot.IconUrl = "none";
			p_tnRoot.MightHaveChildren = true;
			result += Page.AddCommand(new CmdAddRootTreeNode(m_ENTITLEMENTTYPETree, p_tnRoot));
			return result;
		}

		/// <summary>
		/// Builds a new grid table from the type's linked rebate groups, saves it to state, and
		/// binds it to the grid. Each link becomes one row with mode "N", its own key, its code and
		/// a description. For two links R1 and R2, gcPrimaryKey gets 1001 and 1002.
		/// </summary>
		private Result RenderEntitlementTypeRebateGroupsGrid(IEntitlementType p_objEntitlementType)
		{
			Result result = Result.Success;
			// clear Rebate Group Grid
			DataTable p_dtEntitlementTypeRebateGroups = null;
			// A new table is built on each call, so the auto-increment keys start again at 1001.
			result += CreateDataTableSchema(ref p_dtEntitlementTypeRebateGroups);
			if(result.IsSuccess)
			{
				IRebateGroupCollection p_objRebateGroupCollection = NewComponent(m_REBATEGROUPCOLLECTIONMoniker, CurrentUser) as
					IRebateGroupCollection;
				if(p_objEntitlementType.EntitlementTypeRebateGroups != null && p_objRebateGroupCollection != null)
				{
					string p_sDescription = NullDefault.StringDefault;
					DataTable p_dtTempRebateGroup = null;
					result += DefineDataTableForRebateGroup(ref p_dtTempRebateGroup);
					if(result.IsSuccess)
					{
						// The temporary table is cleared before each lookup, so a code with no
						// data found gets an empty description instead of the previous row's text.
						foreach(IEntitlementTypeRebateGroup p_objEntitlementTypeRebateGroup in p_objEntitlementType.EntitlementTypeRebateGroups)
						{
							p_dtTempRebateGroup.Rows.Clear();
							result += p_objRebateGroupCollection.GetLatestRebateGroups(
								p_objEntitlementTypeRebateGroup.RebateGroup, NullDefault.StringDefault,
								ref p_dtTempRebateGroup);
							if(result.IsSuccess)
							{
								p_sDescription = NullDefault.StringDefault;
								if(p_dtTempRebateGroup.Rows.Count > 0)
								{
									p_sDescription = Converter.CastToString(p_dtTempRebateGroup.Rows[0]["gcDescription"]);
								}
								// Only four values are given; the fifth column, gcPrimaryKey, is
								// filled by its auto-increment.
								p_dtEntitlementTypeRebateGroups.Rows.Add(p_objEntitlementTypeRebateGroup.EntitlementRebateGroupKey,
									"N", p_objEntitlementTypeRebateGroup.RebateGroup, p_sDescription);
							}
							if(!result.IsSuccess)
							{
								break;
							}
						}
					}
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
						"Null object either EntitlementTypeRebateGroupCollection or" +
						" RebateGroupCollection in RenderEntitlementTypeRebateGroupsGrid().");
				}
			}
			// If the lookup loop failed, the old state table and the grid are left as they were.
			if(result.IsSuccess)
			{
				// save state the data table for Entitlement Type Rebate Groups
				this.SaveStateValue(m_SVENTITLEMENTREBATEGROUP, p_dtEntitlementTypeRebateGroups);
				Grid p_gdEntitlementTypeRebateGroups = FindControl(m_ENTITLEMENTTYPEREBATEGROUPSGrid) as Grid;
				if(p_gdEntitlementTypeRebateGroups != null)
				{
					result += p_gdEntitlementTypeRebateGroups.AddData(p_dtEntitlementTypeRebateGroups, false);
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
						"Unable to find Grid " + m_ENTITLEMENTTYPEREBATEGROUPSGrid + " in " +
						"RenderEntitlementTypeRebateGroupsGrid().");
				}
			}
			return result;
		}

		/// <summary>
		/// Builds the empty table that GetLatestRebateGroups fills; only its gcDescription column
		/// is read in this class.
		/// </summary>
		private Result DefineDataTableForRebateGroup(ref DataTable p_dtRebateGroup)
		{
			Result result = Result.Success;
			try
			{
				p_dtRebateGroup = new DataTable();
				p_dtRebateGroup.Columns.Add(new DataColumn("gcRebateGroupKey", typeof(int)));
				p_dtRebateGroup.Columns.Add(new DataColumn("gcRebateGroupCode", typeof(string)));
				p_dtRebateGroup.Columns.Add(new DataColumn("gcDescription", typeof(string)));
				p_dtRebateGroup.Columns.Add(new DataColumn("gcEffectiveDate", typeof(DateTime)));
			}
			catch(Exception e)
			{
				result += new Result(this, ResultCodesApplet.FAILEDOperation, 
					ResultSeverity.Error, e.Message + " in DefineDataTableForRebateGroup().");
			}
			return result;
		}

		/// <summary>
		/// Creates the datatable schema for the Entitlement Type Rebate Group.
		/// </summary>
		/// <param name="p_dtEntitlementTypeRebateGroups"></param>
		/// <returns></returns>
		private Result CreateDataTableSchema(ref DataTable p_dtEntitlementTypeRebateGroups)
		{
			Result result = Result.Success;
			try
			{
				p_dtEntitlementTypeRebateGroups = new DataTable();
				p_dtEntitlementTypeRebateGroups.Columns.Add(new DataColumn("gcEntitlementTypeRebateGroupKey", typeof(int)));
				p_dtEntitlementTypeRebateGroups.Columns.Add(new DataColumn("gcMode", typeof(string)));
				p_dtEntitlementTypeRebateGroups.Columns.Add(new DataColumn("gcRebateGroup", typeof(string)));
				p_dtEntitlementTypeRebateGroups.Columns.Add(new DataColumn("gcDescription", typeof(string)));
				// Auto-increment gives each row a key that is unique within the table. The grid
				// uses it as a row key, and the delete and restore handlers match on it, because
				// gcEntitlementTypeRebateGroupKey repeats as 1 for every new row.
				DataColumn p_dcPrimaryKey = new DataColumn("gcPrimaryKey", typeof(int));
				p_dcPrimaryKey.AutoIncrement = true;
				p_dcPrimaryKey.AutoIncrementSeed = 1001;
				p_dcPrimaryKey.AutoIncrementStep = 1;
				p_dtEntitlementTypeRebateGroups.Columns.Add(p_dcPrimaryKey);
			}
			catch(Exception e)
			{
				result += new Result(this, ResultCodesApplet.FAILEDOperation, 
					ResultSeverity.Error, e.Message + " in CreateDataTableSchema().");
			}
			return result;
		}

		/// <summary>
		/// Looks up the code with a separate, new component, so the shared object being edited is
		/// not overwritten by the lookup. The code counts as a duplicate only when the lookup
		/// succeeds and finds data.
		/// </summary>
		private Result CheckForExistingEntitlementTypeCode(string p_sCode, out bool p_bIsDuplicateCode)
		{
			Result result = Result.Success;
			p_bIsDuplicateCode = false;
			IEntitlementType p_objEntitlementType = 
				NewComponent(m_ENTITLEMENTTYPEMoniker, CurrentUser) as IEntitlementType;
			if(p_objEntitlementType != null)
			{
				p_objEntitlementType.Code = p_sCode;
				result += p_objEntitlementType.GetEntitlementType();
				if(result.IsSuccess && !result.IsNoDataFound)
				{
					p_bIsDuplicateCode = true;
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
					"Null object EntitlementType in CheckForExistingEntitlementTypeCode().");
			}
			return result;
		}

		/// <summary>
		/// Returns the id of the node the user acted on in the tree. If the tree has no selection
		/// state, the id keeps its default and the result is still a success.
		/// </summary>
		private Result GetSelectedNode(out string p_sSelectedNodeID)
		{
			Result result = Result.Success;
			p_sSelectedNodeID = NullDefault.StringDefault;
			if(GetControlValue(m_ENTITLEMENTTYPETree) != null)
			{
				TreeSelectionState p_tsEntitlementTypeTree = 
					(TreeSelectionState)GetControlValue(m_ENTITLEMENTTYPETree);
				if(p_tsEntitlementTypeTree != null)
				{
					p_sSelectedNodeID = p_tsEntitlementTypeTree.ActionNodeId;
				}
			}
			return result;
		}

		/// <summary>
		/// Sends one enabled-attribute command for each of the six form fields; all six get the
		/// same value.
		/// </summary>
		private Result EnableOrDisableControls(bool p_bIsEnable)
		{
			Result result = Result.Success;
			// Entitlement Type Code
			result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_ENTITLEMENTTYPECODEEditBox), "enabled", p_bIsEnable));
			// Description
			result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_DESCRIPTIONEditBox), "enabled", p_bIsEnable));
			// Effective Date
			result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_EFFECTIVEDATEEditBox), "enabled", p_bIsEnable));
			// Expire Date
			result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_EXPIREDATEEditBox), "enabled", p_bIsEnable));
			// Active Multiple Accounts
			result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_ACTIVEMULTIPLEACCOUNTSCheckBox), "enabled", p_bIsEnable));
			// Comment
			result += Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_HTMLComments), "enabled", p_bIsEnable));
			return result;
		}

		// Enable/Disable Entitlement Type Rebate Groups grid
		private Result EnableOrDisableETRebateGroupsGrid(bool p_bIsEnable)
		{
			// Sets CanAdd and CanDelete on the server-side Grid control itself, so the grid view
			// must be swapped in first or the control is not found.
			Result result = Result.Success;
			Grid p_gdEntitlementTypeRebateGroups = FindControl(m_ENTITLEMENTTYPEREBATEGROUPSGrid) as Grid;
			if(p_gdEntitlementTypeRebateGroups != null)
			{
				p_gdEntitlementTypeRebateGroups.CanAdd = p_bIsEnable;
				p_gdEntitlementTypeRebateGroups.CanDelete = p_bIsEnable;
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
					"Unable to find Grid " + m_ENTITLEMENTTYPEREBATEGROUPSGrid + " in " +
					"EnableOrDisableETRebateGroupsGrid().");
			}
			return result;
		}

		/// <summary>
		/// Loads all entitlement types sorted by code and adds each one as a leaf under the root,
		/// using the key as the node id and the code as the text. It then attaches context menus to
		/// every type node and to the root. With no types, the client is told the root has no more
		/// nodes.
		/// </summary>
		private Result RenderEntitlementTypesTree()
		{
			Result result = Result.Success;

			IEntitlementTypeCollection p_objEntitlementTypeCollection = 
				NewComponent(m_ENTITLEMENTTYPECOLLECTIONMoniker, CurrentUser) as
				IEntitlementTypeCollection;

			if(p_objEntitlementTypeCollection != null)
			{
				result += p_objEntitlementTypeCollection.SetOrderBy("Code", OrderByDirection.ASC);
				if (result.IsSuccess)
					result += p_objEntitlementTypeCollection.Load();
				
				if(result.IsSuccess)
				{
					if(p_objEntitlementTypeCollection.Count > 0)
					{
						foreach(IEntitlementType p_objEntitlementType in p_objEntitlementTypeCollection)
						{
							// Modify, remove and click handlers later cast this node id back to
							// int through GetSelectedNode.
							TreeNodeWeb p_tnNode = new TreeNodeWeb(Converter.CastToString(p_objEntitlementType.EntitlementTypeKey), p_objEntitlementType.Code);
							if(p_tnNode != null)
							{
								result += Page.AddCommand(new CmdAddTreeNode(m_ENTITLEMENTTYPETree, m_ROOTNODEID,
									p_tnNode));
								p_tnNode.MightHaveChildren = false;
								p_tnNode.IconUrl = "page";
								if(result.IsSuccess)
								{
									result += AddEntitlementTypeContextMenu(p_tnNode.NodeId, p_objEntitlementType.Code);
								}
							}
							else
							{
								result += new Result(this, ResultCodesApplet.FAILEDOperation, 
									ResultSeverity.Error, "Unable to create tree node in RenderEntitlementTypesTree().");
								break;
							}
						}
					}
					else
					{
						// Tells the tree that the root has no children, so it is not left waiting
						// to expand.
						result += Page.AddCommand(new CmdNoMoreTreeNodes(m_ENTITLEMENTTYPETree, m_ROOTNODEID));
					}
				}
			}
			// Add the context menu to the root node
			if(result.IsSuccess)
			{
				// The root's menu is added last and only after success; it holds just the create
				// item.
				result += AddEntitlementTypeContextMenu(m_ROOTNODEID, NullDefault.StringDefault);
			}
			return result;
		}

		/// <summary>
		/// Builds the context menu for one node. The root can only get a create item, and a type
		/// node can get modify and remove items, each added only if the user passes its access
		/// check. The string in each MenuCommand names the public handler method above that it
		/// runs.
		/// </summary>
		private Result AddEntitlementTypeContextMenu(string p_sNodeID, string p_sNodeName)
		{
			Result result = Result.Success;
			MenuCommandCollection p_mcContextMenuCommands = new MenuCommandCollection();
			if(p_sNodeID.Equals(m_ROOTNODEID))
			{
				if(this.CurrentUser.HasAccess(34522))
				{
					MenuCommand p_mcMenuCM = new MenuCommand(
						GetContextMenu(m_CREATEENTITLEMENTTYPE, NullDefault.StringDefault), 
						"OnClickContextMenuAddEntitlementType");
					if(p_mcMenuCM != null)
					{
						p_mcContextMenuCommands.Add(p_mcMenuCM);
					}
				}
			}
			else
			{
				if(this.CurrentUser.HasAccess(34523))
				{
					MenuCommand p_mcMenuCM = new MenuCommand(
						GetContextMenu(m_MODIFYENTITLEMENTTYPE, p_sNodeName), "OnClickContextMenuModifyEntitlementType");
					if(p_mcMenuCM != null)
					{
						p_mcContextMenuCommands.Add(p_mcMenuCM);
					}
				}
				if(this.CurrentUser.HasAccess(34524))
				{
					MenuCommand p_mcMenuCM = new MenuCommand(
						GetContextMenu(m_REMOVEENTITLEMENTTYPE, p_sNodeName), "OnClickContextMenuRemoveEntitlementType");
					if(p_mcMenuCM != null)
					{
						p_mcContextMenuCommands.Add(p_mcMenuCM);
					}
				}
			}
			// The command is sent even when the user has no access to any item, which leaves an
			// empty menu on that node.
			result += Page.AddCommand(new CmdAddTreeContextMenuCommands(m_ENTITLEMENTTYPETree,
				p_sNodeID, true, p_mcContextMenuCommands));
			return result;
		}

		/// <summary>
		/// Loads the localized menu text for the message id, passing the node's code so the text
		/// can name it.
		/// </summary>
		private string GetContextMenu(string p_sMsgID, string p_sMsg)
		{
			return ServerApplication.Strings.LoadLocalString(p_sMsgID, this, p_sMsg);
		}

		/// <summary>
		/// Swaps the page in the node-detail container, either the information page or the blank
		/// page.
		/// </summary>
		private Result SwapPageInContainer(string p_sPageName)
		{
			Result result = Result.Success;
			result += this.SwapView(m_NODEDETAILContainer, this.PagePath + "/" + p_sPageName);	
			return result;
		}

		/// <summary>
		/// Loads the localized text for the message id and opens it in a message box; if no string
		/// table exists, the id itself is shown.
		/// </summary>
		private Result DisplayMessage(string p_sMsgId)
		{
			Result result = Result.Success;
			string p_sMessage = p_sMsgId;
			if(ServerApplication.Strings != null)
			{
				result += LoadLocalString(ref p_sMessage, p_sMsgId);
			}
			if(result.IsSuccess)
			{
				result = OpenMessageBox(p_sMessage);
			}
			return result;
		}

		/// <summary>
		/// Both flags mean "disabled": the first applies to Save and Cancel together, the second to
		/// Edit. For example, (false, true) means editing, (true, false) means a loaded type that
		/// can be edited, and (true, true) means everything is off.
		/// </summary>
		private Result ChangeButtonState(bool p_bSaveState, bool p_bEditState)
		{
			Result result = Result.Success;
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SAVEButton, p_bSaveState));
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_EDITButton, p_bEditState));
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_CANCELButton, p_bSaveState));
			return result;
		}

		/// <summary>
		/// Cuts the decorated id of the code edit box after its last underscore. For example,
		/// "a_b_ebEntitlementTypeCode" becomes "a_b_". An id with no underscore gives an empty
		/// string, since LastIndexOf returns -1 and the substring length is 0.
		/// </summary>
		private string FindDecoratedName()
		{
			string p_sDecoratedName = this.GetDecoratedName(m_ENTITLEMENTTYPECODEEditBox);
				if(p_sDecoratedName.Length > 0)
				{
				    p_sDecoratedName = p_sDecoratedName.Substring(0, p_sDecoratedName.LastIndexOf("_")+1);
				}
				return p_sDecoratedName;
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Registers the single shared IEntitlementType in CompList, which every handler in this
		/// class depends on. Validation is set to static mode.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			result += base.SetDefaultValues();
			this.PageValidationMode = PageValidationMode.Static;
			if(result.IsSuccess)
			{
				IEntitlementType p_objEntitlementType = 
					this.NewComponent(m_ENTITLEMENTTYPEMoniker, this.CurrentUser) as IEntitlementType;
				if(p_objEntitlementType != null)
				{
					this.CompList.Add(p_objEntitlementType, m_ENTITLEMENTTYPE);
				}
			}
			return result;
		}

		/// <summary>
		/// Sets the localized tab title, then adds the root node before the tree is rendered, since
		/// every type node is added under m_ROOTNODEID.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result += base.InitialLoad();
			string p_sTabTitle = m_TABTITLE;
			result += ServerApplication.Strings.LoadLocalString(ref p_sTabTitle, this, m_TABTITLE);
			if(result.IsSuccess)
			{
				result += this.SetViewTabTitle(p_sTabTitle);
			}
			if(result.IsSuccess)
			{
				result = AddRootNode();
			}
			if(result.IsSuccess)
			{
				result += RenderEntitlementTypesTree();
			}
			return result;
		}

		protected override string PageUrl
		{
			get
			{
				return this.PagePath + @"/" + m_MANAGEENTITLEMENTTYPEPage;
			}
		}

		/// <summary>
		/// Also drops the rebate-group table from page state, the only state value this class
		/// saves.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings ();
			this.ClearStateValue(m_SVENTITLEMENTREBATEGROUP);
		}

		/// <summary>
		/// Points the view at this applet's page, PagePath followed by ManageEntitlementType.aspx.
		/// </summary>
		public override Result InitView()
		{
			Result result = Result.Success;
			result += SetViewPage(this.PageUrl);
			return result;
		}
		#endregion

		#region Result Codes
		/// <summary>
		/// Error codes attached to the Results this class returns, such as NULLComponent for a
		/// missing CompList entry and NOTFOUNDControl for a missing grid.
		/// </summary>
		public struct ResultCodesApplet
		{
			public const long NULLComponent = 0;
			public const long NOTreeState = 1;
			public const long FAILEDLoad = 2;
			public const long NOTFOUNDData = 3;
			public const long FAILEDOperation = 4;
			public const long NOTFOUNDControl = 5;
		}
		#endregion

		#region Constant Variables
		// control ids
		private const string m_ENTITLEMENTTYPETree = "trEntitlementTypeTree";
		/// <summary>
		/// Container whose content switches between the information page and the blank page.
		/// </summary>
		private const string m_NODEDETAILContainer = "uccRebateInfo";
		private const string m_SAVEButton = "btnSave";
		private const string m_EDITButton = "btnEdit";
		private const string m_CANCELButton = "btnCancel";
		
		// ManageEntitlementType edit box
		private const string m_ENTITLEMENTTYPECODEEditBox = "ebEntitlementTypeCode";
		private const string m_EFFECTIVEDATEEditBox = "ebEffectiveDate";
		private const string m_DESCRIPTIONEditBox = "ebDescription";
		private const string m_EXPIREDATEEditBox = "ebExpireDate";
		private const string m_ACTIVEMULTIPLEACCOUNTSCheckBox = "cbActiveMultipleAccounts";

		// rebate group grid
		private const string m_ENTITLEMENTTYPEREBATEGROUPSGrid = "gdEntitlementTypeRebateGroups";
		private const string m_HTMLComments = "HTMLComments";
		private const string m_ENTITLEMENTTYPEREBATEGROUPSUserControlContainer = 
			"uccEntitlementTypeRebateGroups";

		// others
		private const string m_ROOTNODEID = "rNode";
		/// <summary>
		/// Page and user-control files; the .ascx files are loaded into containers through
		/// SwapView.
		/// </summary>
		private const string m_MANAGEENTITLEMENTTYPEPage = @"ManageEntitlementType.aspx";
		private const string m_ENTITLEMENTTYPEINFORMATIONPage = "EntitlementTypeInformation.ascx";
		private const string m_ENTITLEMENTTYPEBLANKPage = "EntitlementTypeBlank.ascx";
		private const string m_ENTITLEMENTTYPEREBATEGROUPSGRIDPage = "EntitlementTypeRebateGroupsGrid.ascx";

		// message ids
		private const string m_DUPLICATEENTITLEMENTTYPECODE = "DUPLICATEEntitlementTypeCode";
		private const string m_ALREADYASSOCIATEDREBATEGROUP = "ALREADYAssociatedRebateGroup";
		private const string m_ASSOCIATEDENTITLEMENTCONTACTS = "ASSOCIATEDWithEntitlementContacts";
		private const string m_TABTITLE = "TITLEOfPage";
		
		// context menu messages
		private const string m_CREATEENTITLEMENTTYPE = "CREATEEntitlementType";
		private const string m_MODIFYENTITLEMENTTYPE = "MODIFYEntitlementType";
		private const string m_REMOVEENTITLEMENTTYPE = "REMOVEEntitlementType";
		
		// Monikers
		private const string m_ENTITLEMENTTYPEMoniker = "Welririx.Billing.EntitlementType";
		private const string m_ENTITLEMENTTYPECOLLECTIONMoniker = 
			"Welririx.Billing.EntitlementTypeCollection";
		/// <summary>
		/// Component monikers passed to NewComponent or CallChildApplet to create the collections
		/// and the rebate-group popup.
		/// </summary>
		private const string m_REBATEGROUPCOLLECTIONMoniker = "Welririx.Billing.RebateGroupCollection";
		private const string m_REBATEGROUPPOPUPAPPLETMoniker = "Welririx.Billing.RebateGroupPopupApplet";

		// Component List
		private const string m_ENTITLEMENTTYPE = "EntitlementType";

		// State vars
		private const string m_SVENTITLEMENTREBATEGROUP = "EntitlementRebateGroup";
		#endregion
	}
}
