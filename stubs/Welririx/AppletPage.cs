// Stand-in for the product's applet host (Welririx.UI.Web): a real ASP.NET page that signs in ?user=,
// runs its applet, dispatches the posted event to the applet's public handler, and writes the applet's
// commands, views, popups, messages and error results as plain lines after the page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using System.Web.Configuration;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public class AppletPage : Page
	{
		private const string m_APPLETKey = "Welririx.Applet";
		private readonly List<object> m_lsLines = new List<object>();
		private Result m_rResult = Result.Success;
		private ChildVisualApplet m_objApplet;

		/// <summary>
		/// Moniker of the page's applet, set in the page directive.
		/// </summary>
		public string Moniker { get; set; }

		public static AppletPage Current
		{
			get { return HttpContext.Current.Handler as AppletPage; }
		}

		/// <summary>
		/// The session's applet of this page's moniker: the one that the session started or one of its children.
		/// </summary>
		internal ChildVisualApplet Applet
		{
			get
			{
				if(m_objApplet == null)
				{
					m_objApplet = Session[m_APPLETKey] as ChildVisualApplet;
					while(m_objApplet != null && m_objApplet.GetType().FullName != Moniker)
					{
						m_objApplet = m_objApplet.Child;
					}
				}
				return m_objApplet;
			}
		}

		public Result AddCommand(object p_objCommand)
		{
			m_lsLines.Add(p_objCommand);
			return Result.Success;
		}

		#region Page lifecycle
		/// <summary>
		/// ?user=NAME signs NAME in and starts a fresh applet, after the old one's CleanUpStateSettings.
		/// </summary>
		protected override void OnPreInit(EventArgs e)
		{
			base.OnPreInit(e);
			string p_sUser = Request.QueryString["user"];
			if(p_sUser != null)
			{
				ChildVisualApplet p_objOld = Session[m_APPLETKey] as ChildVisualApplet;
				if(p_objOld != null)
				{
					p_objOld.CleanUpStateSettings();
					AddCommand("CleanUpStateSettings " + p_objOld.GetType().FullName);
					Session.Remove(m_APPLETKey);
				}
				string p_sCodes = WebConfigurationManager.AppSettings["user." + p_sUser];
				if(p_sCodes != null)
				{
					m_objApplet = (ChildVisualApplet)Activator.CreateInstance(BuildManager.GetType(Moniker, true));
					m_objApplet.CurrentUser = new ApplicationUser(p_sCodes);
					Session[m_APPLETKey] = m_objApplet;
					m_rResult += m_objApplet.InitView();
				}
				else
				{
					m_rResult += new Result(this, 0, ResultSeverity.Error, "Unknown user " + p_sUser + " in OnPreInit().");
				}
			}
		}

		/// <summary>
		/// Loads the remembered views again, loads the applet on its page's first request, writes the posted
		/// edit values into their components and runs the posted event's handler.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ChildVisualApplet p_objApplet = Applet;
			if(p_objApplet == null)
			{
				m_rResult += new Result(this, 0, ResultSeverity.Error, "No applet in this session; start with ?user=NAME in OnLoad().");
				return;
			}
			p_objApplet.LoadViews();
			if(!p_objApplet.IsLoaded)
			{
				p_objApplet.IsLoaded = true;
				m_rResult += p_objApplet.SetDefaultValues();
				if(m_rResult.IsSuccess)
				{
					m_rResult += p_objApplet.InitialLoad();
				}
			}
			string p_sEvent = Request.Form["event"];
			if(p_sEvent != null && m_rResult.IsSuccess)
			{
				foreach(IBoundControl p_objBound in ChildVisualApplet.AllControls(this).OfType<IBoundControl>())
				{
					string p_sPosted = Request.Form[((Control)p_objBound).UniqueID];
					object p_objComponent = p_objApplet.CompList.GetByID(p_objBound.Component);
					if(p_sPosted != null && p_objComponent != null)
					{
						PropertyInfo p_piProperty = p_objComponent.GetType().GetProperty(p_objBound.Property);
						object p_objValue = p_piProperty.PropertyType == typeof(bool) ? (object)(p_sPosted == "true" || p_sPosted == "on") : p_sPosted;
						if(!p_objValue.Equals(p_piProperty.GetValue(p_objComponent, null)))
						{
							p_piProperty.SetValue(p_objComponent, p_objValue, null);
							p_objApplet.IsClean = false;
						}
					}
				}
				MethodInfo p_miHandler = p_objApplet.GetType().GetMethod(p_sEvent, Type.EmptyTypes);
				m_rResult += p_miHandler != null && p_miHandler.ReturnType == typeof(Result) ? (Result)p_miHandler.Invoke(p_objApplet, null) :
					new Result(this, 0, ResultSeverity.Error, "No handler " + p_sEvent + " in OnLoad().");
			}
		}

		/// <summary>
		/// Shows the components' values in their controls.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if(Applet == null)
			{
				return;
			}
			foreach(IBoundControl p_objBound in ChildVisualApplet.AllControls(this).OfType<IBoundControl>())
			{
				object p_objComponent = Applet.CompList.GetByID(p_objBound.Component);
				if(p_objComponent != null)
				{
					p_objBound.Show(p_objComponent.GetType().GetProperty(p_objBound.Property).GetValue(p_objComponent, null));
				}
			}
		}

		/// <summary>
		/// The page, then one line for each command in order, the error results and IsClean.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			base.Render(writer);
			if(!m_rResult.IsSuccess)
			{
				m_lsLines.AddRange(m_rResult.Messages.Select(p_sMessage => "Error " + p_sMessage));
			}
			if(Applet != null)
			{
				m_lsLines.Add("IsClean " + Applet.IsClean);
			}
			writer.Write("\n<pre id=\"commands\">\n");
			foreach(object p_objLine in m_lsLines)
			{
				writer.WriteLine(p_objLine.ToString().Replace("&", "&amp;").Replace("<", "&lt;"));
			}
			writer.Write("</pre>\n");
		}
		#endregion
	}
}
