// Stand-in for the product's client commands and client states (Welririx.UI.Web). Its client renderer,
// which draws trees, menus and grids, is not rebuilt: each command writes itself as one plain line.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;

namespace Welririx.UI.Web
{
	#region Commands
	/// <summary>
	/// A command for the client: its name and arguments, written when the response is rendered.
	/// </summary>
	public abstract class Command
	{
		private readonly object[] m_objArgs;

		protected Command(params object[] p_objArgs)
		{
			m_objArgs = p_objArgs;
		}

		public override string ToString()
		{
			return GetType().Name + " " + string.Join(" ", m_objArgs);
		}
	}

	public class CmdSetFocus : Command
	{
		public CmdSetFocus(string p_sName) : base(p_sName) { }
	}

	public class CmdSetControlAttribute : Command
	{
		public CmdSetControlAttribute(string p_sName, string p_sAttribute, object p_objValue) : base(p_sName, p_sAttribute, p_objValue) { }
	}

	public class CmdResetNode : Command
	{
		public CmdResetNode(string p_sTree, string p_sNodeId) : base(p_sTree, p_sNodeId) { }
	}

	public class CmdAddRootTreeNode : Command
	{
		public CmdAddRootTreeNode(string p_sTree, TreeNodeWeb p_tnNode) : base(p_sTree, p_tnNode) { }
	}

	public class CmdAddTreeNode : Command
	{
		public CmdAddTreeNode(string p_sTree, string p_sParentId, TreeNodeWeb p_tnNode) : base(p_sTree, p_sParentId, p_tnNode) { }
	}

	public class CmdNoMoreTreeNodes : Command
	{
		public CmdNoMoreTreeNodes(string p_sTree, string p_sNodeId) : base(p_sTree, p_sNodeId) { }
	}

	public class CmdAddTreeContextMenuCommands : Command
	{
		public CmdAddTreeContextMenuCommands(string p_sTree, string p_sNodeId, bool p_bReplace, MenuCommandCollection p_mcCommands)
			: base(p_sTree, p_sNodeId, p_bReplace, p_mcCommands) { }
	}

	public class CmdSetInternalButtonDisabled : Command
	{
		public CmdSetInternalButtonDisabled(string p_sButton, bool p_bIsDisabled) : base(p_sButton, p_bIsDisabled) { }
	}
	#endregion

	#region Tree and menus
	public class TreeNodeWeb
	{
		public TreeNodeWeb(string p_sNodeId, string p_sText)
		{
			NodeId = p_sNodeId;
			Text = p_sText;
		}

		public string NodeId { get; private set; }
		public string Text { get; private set; }
		public bool MightHaveChildren { get; set; }
		public string IconUrl { get; set; }

		public override string ToString()
		{
			return "[" + NodeId + " \"" + Text + "\" icon=" + IconUrl + " children=" + MightHaveChildren + "]";
		}
	}

	/// <summary>
	/// The tree's state from a request: the node that the user acted on.
	/// </summary>
	public class TreeSelectionState
	{
		public TreeSelectionState(string p_sNodeId)
		{
			ActionNodeId = p_sNodeId;
		}

		public string ActionNodeId { get; private set; }
	}

	/// <summary>
	/// A context menu entry: its text and the applet handler that it posts.
	/// </summary>
	public class MenuCommand
	{
		private readonly string m_sText;
		private readonly string m_sHandler;

		public MenuCommand(string p_sText, string p_sHandler)
		{
			m_sText = p_sText;
			m_sHandler = p_sHandler;
		}

		public override string ToString()
		{
			return "\"" + m_sText + "\"=" + m_sHandler;
		}
	}

	public class MenuCommandCollection : List<MenuCommand>
	{
		public override string ToString()
		{
			return "{" + string.Join(", ", this) + "}";
		}
	}
	#endregion

	#region Grid state
	/// <summary>
	/// A grid's client state: its rows, whether it can add and delete, and the row keys that its page's
	/// last request selected and deleted.
	/// </summary>
	public class GridState
	{
		public class GridCell
		{
			public object Value;
		}

		public class GridRow
		{
			public readonly Dictionary<string, GridCell> Cells = new Dictionary<string, GridCell>();
		}

		private string m_sGrid;

		public List<GridRow> SelectedRows { get; private set; }
		public List<string> DeletedKeys { get; private set; }
		internal DataTable Data { get; private set; }
		internal bool CanAdd { get; set; }
		internal bool CanDelete { get; set; }

		/// <summary>
		/// Replaces the grid's rows; every caller here passes false for p_bAppend.
		/// </summary>
		public Result AddData(DataTable p_dtRows, bool p_bAppend)
		{
			Result result = Result.Success;
			Data = p_dtRows;
			return result;
		}

		/// <summary>
		/// Redraws the grid from its data: one line lists its rows.
		/// </summary>
		public Result Refresh(bool p_bKeepSelection)
		{
			IEnumerable<string> p_lsRows = Data.Rows.Cast<DataRow>().Select(p_drRow => "[" + string.Join(" ", p_drRow.ItemArray) + "]");
			return AppletPage.Current.AddCommand("RefreshGrid " + m_sGrid + " " + string.Join(" ", p_lsRows));
		}

		/// <summary>
		/// Takes the posted keys (comma-separated) of a request; selected rows are looked up by the key column.
		/// </summary>
		internal void Post(string p_sGrid, string p_sKeyColumn, string p_sSelected, string p_sDeleted)
		{
			m_sGrid = p_sGrid;
			DeletedKeys = Split(p_sDeleted);
			SelectedRows = new List<GridRow>();
			foreach(string p_sKey in Split(p_sSelected))
			{
				foreach(DataRow p_drRow in Data == null ? new DataRow[0] : Data.Select())
				{
					if(Converter.CastToString(p_drRow[p_sKeyColumn]) == p_sKey)
					{
						GridRow p_grRow = new GridRow();
						foreach(DataColumn p_dcColumn in Data.Columns)
						{
							p_grRow.Cells[p_dcColumn.ColumnName] = new GridCell { Value = p_drRow[p_dcColumn] };
						}
						SelectedRows.Add(p_grRow);
					}
				}
			}
		}

		private static List<string> Split(string p_sKeys)
		{
			return (p_sKeys ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
		}
	}
	#endregion
}
