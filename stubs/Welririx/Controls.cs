// Stand-in for the product's server controls (Welririx.UI.Web.Controls), each on the real ASP.NET
// control that fits. Edit controls name the CompList component and property that they show and set.
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// An edit control bound to a property of a CompList component.
	/// </summary>
	public interface IBoundControl
	{
		string Component { get; }
		string Property { get; }
		void Show(object p_objValue);
	}

	public class GroupArea : Panel
	{
	}

	public class EditBox : TextBox, IBoundControl
	{
		public string Component { get; set; }
		public string Property { get; set; }

		public void Show(object p_objValue)
		{
			Text = Converter.CastToString(p_objValue);
		}
	}

	public class HTMLComments : EditBox
	{
		public HTMLComments()
		{
			TextMode = TextBoxMode.MultiLine;
		}
	}

	public class CheckBox : System.Web.UI.WebControls.CheckBox, IBoundControl
	{
		public string Component { get; set; }
		public string Property { get; set; }

		public void Show(object p_objValue)
		{
			Checked = Convert.ToBoolean(p_objValue);
		}
	}

	/// <summary>
	/// The place that the applet swaps user controls into.
	/// </summary>
	public class UserControlContainer : PlaceHolder
	{
	}

	/// <summary>
	/// A tree that the client draws from the applet's commands; a request posts the node acted on under its UniqueID.
	/// </summary>
	public class Tree : Panel
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			ChildVisualApplet p_objApplet = ((AppletPage)Page).Applet;
			string p_sNodeId = Page.Request.Form[UniqueID];
			if(p_objApplet != null)
			{
				p_objApplet.ControlValues[UniqueID] = p_sNodeId == null ? null : new TreeSelectionState(p_sNodeId);
			}
		}
	}

	/// <summary>
	/// A column of a Grid; its id is the data's column name.
	/// </summary>
	public class GridColumn : Control
	{
	}

	/// <summary>
	/// Rows for the GridColumn children; the first column is the row key. A request posts the selected and
	/// deleted row keys under UniqueID$selected and UniqueID$deleted; add and delete post AddEvent and DeleteEvent.
	/// </summary>
	public class Grid : Panel
	{
		private GridState m_gsState = new GridState();

		public bool CanAdd
		{
			get { return m_gsState.CanAdd; }
			set { m_gsState.CanAdd = value; }
		}

		public bool CanDelete
		{
			get { return m_gsState.CanDelete; }
			set { m_gsState.CanDelete = value; }
		}

		public string AddEvent { get; set; }
		public string DeleteEvent { get; set; }

		private string[] Columns
		{
			get { return Controls.OfType<GridColumn>().Select(p_gcColumn => p_gcColumn.ID).ToArray(); }
		}

		public Result AddData(DataTable p_dtRows, bool p_bAppend)
		{
			return m_gsState.AddData(p_dtRows, p_bAppend);
		}

		/// <summary>
		/// Takes the grid's state from the applet, when it has one, and this request's posted keys.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			ChildVisualApplet p_objApplet = ((AppletPage)Page).Applet;
			if(p_objApplet != null)
			{
				m_gsState = p_objApplet.ControlValues[UniqueID] as GridState ?? m_gsState;
				p_objApplet.ControlValues[UniqueID] = m_gsState;
			}
			m_gsState.Post(ClientID, Columns[0], Page.Request.Form[UniqueID + "$selected"], Page.Request.Form[UniqueID + "$deleted"]);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.Write("<table><tr><th>" + string.Join("</th><th>", Columns) + "</th></tr>");
			foreach(DataRow p_drRow in m_gsState.Data == null ? new DataRow[0] : m_gsState.Data.Select())
			{
				writer.Write("<tr><td>" + string.Join("</td><td>", Columns.Select(p_sColumn => HttpUtility.HtmlEncode(Converter.CastToString(p_drRow[p_sColumn])))) + "</td></tr>");
			}
			writer.Write("</table>");
			if(CanAdd)
			{
				writer.Write("<button name=\"event\" value=\"" + AddEvent + "\">Add</button>");
			}
			if(CanDelete)
			{
				writer.Write("<button name=\"event\" value=\"" + DeleteEvent + "\">Delete (" + UniqueID + "$deleted)</button>");
			}
		}
	}
}
