// Stand-in for the product's applet base, sign-in and string table (Welririx.UI.Web): the members that
// the applets call, on real ASP.NET WebForms. An applet lives in the session across requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public enum PageValidationMode
	{
		None,
		Static
	}

	/// <summary>
	/// An applet's components by id.
	/// </summary>
	public class ComponentList
	{
		private readonly Hashtable m_htComponents = new Hashtable();

		public void Add(object p_objComponent, string p_sID)
		{
			m_htComponents[p_sID] = p_objComponent;
		}

		public object GetByID(string p_sID)
		{
			return m_htComponents[p_sID];
		}
	}

	/// <summary>
	/// Sign-in stand-in: a user of web.config's appSettings, "user.NAME" = the access codes, comma-separated.
	/// </summary>
	public class ApplicationUser
	{
		private readonly string m_sCodes;

		public ApplicationUser(string p_sCodes)
		{
			m_sCodes = "," + p_sCodes.Replace(" ", "") + ",";
		}

		public bool HasAccess(int p_iCode)
		{
			return m_sCodes.Contains("," + p_iCode + ",");
		}
	}

	/// <summary>
	/// The host's strings: Strings.txt beside the views, one "ID=text" a line.
	/// </summary>
	public class StringTable
	{
		private readonly Dictionary<string, string> m_dcStrings = new Dictionary<string, string>();

		public StringTable(string p_sPath)
		{
			foreach(string p_sLine in File.ReadAllLines(p_sPath))
			{
				int p_iAt = p_sLine.IndexOf('=');
				if(p_iAt > 0)
				{
					m_dcStrings[p_sLine.Substring(0, p_iAt)] = p_sLine.Substring(p_iAt + 1);
				}
			}
		}

		/// <summary>
		/// The text of p_sID with {0} = p_sArg; the id itself when it is unknown.
		/// </summary>
		public string LoadLocalString(string p_sID, object p_objApplet, string p_sArg)
		{
			string p_sText = p_sID;
			LoadLocalString(ref p_sText, p_objApplet, p_sID);
			return string.Format(p_sText, p_sArg);
		}

		/// <summary>
		/// Sets p_sText to the text of p_sID when the id is known, and leaves it otherwise.
		/// </summary>
		public Result LoadLocalString(ref string p_sText, object p_objApplet, string p_sID)
		{
			string p_sFound;
			if(m_dcStrings.TryGetValue(p_sID, out p_sFound))
			{
				p_sText = p_sFound;
			}
			return Result.Success;
		}
	}

	public static class ServerApplication
	{
		public static readonly StringTable Strings = new StringTable(HostingEnvironment.MapPath("~/Strings.txt"));
	}

	/// <summary>
	/// Base of the applets: components, state, views swapped into the page, and child applets in popups.
	/// </summary>
	public abstract class ChildVisualApplet
	{
		private readonly Hashtable m_htState = new Hashtable();
		private EventDelegate m_edOnClose;
		/// <summary>Client values of the controls by UniqueID, from the last request that the applet's page served.</summary>
		internal readonly Hashtable ControlValues = new Hashtable();
		/// <summary>Views swapped in, by container ClientID, in order; the page loads them again on each request.</summary>
		private readonly OrderedDictionary m_odViews = new OrderedDictionary();
		internal ChildVisualApplet Parent;
		internal ChildVisualApplet Child;
		internal bool IsLoaded;

		protected ChildVisualApplet()
		{
			CompList = new ComponentList();
			IsClean = true;
		}

		#region Properties
		public ComponentList CompList { get; private set; }
		public ApplicationUser CurrentUser { get; internal set; }
		public bool IsClean { get; set; }
		public PageValidationMode PageValidationMode { get; set; }
		internal string ViewPage { get; private set; }
		protected object[] Arguments { get; private set; }

		/// <summary>
		/// The page of the request being served.
		/// </summary>
		public AppletPage Page
		{
			get { return AppletPage.Current; }
		}

		public string PagePath
		{
			get { return "~"; }
		}

		protected abstract string PageUrl { get; }
		#endregion

		#region Overridables
		public abstract Result InitView();

		protected internal virtual Result SetDefaultValues()
		{
			return Result.Success;
		}

		protected internal virtual Result InitialLoad()
		{
			return Result.Success;
		}

		protected internal virtual void CleanUpStateSettings()
		{
		}
		#endregion

		#region Components and state
		/// <summary>
		/// An instance of the class that the moniker names; null if there is none.
		/// </summary>
		public object NewComponent(string p_sMoniker, ApplicationUser p_objUser)
		{
			Type p_objType = BuildManager.GetType(p_sMoniker, false);
			return p_objType == null ? null : Activator.CreateInstance(p_objType);
		}

		public object GetStateValue(string p_sKey)
		{
			return m_htState[p_sKey];
		}

		public void SaveStateValue(string p_sKey, object p_objValue)
		{
			m_htState[p_sKey] = p_objValue;
		}

		public void ClearStateValue(string p_sKey)
		{
			m_htState.Remove(p_sKey);
		}

		public object GetControlValue(string p_sID)
		{
			return ControlValues[p_sID];
		}

		public object GetControlValueContaining(string p_sPart)
		{
			return ControlValues.Keys.Cast<string>().Where(p_sKey => p_sKey.Contains(p_sPart)).Select(p_sKey => ControlValues[p_sKey]).FirstOrDefault();
		}
		#endregion

		#region View
		public Result SetViewPage(string p_sUrl)
		{
			ViewPage = p_sUrl;
			return Result.Success;
		}

		public Result SetViewTabTitle(string p_sTitle)
		{
			return Page.AddCommand("TabTitle " + p_sTitle);
		}

		public Result OpenMessageBox(string p_sText)
		{
			return Page.AddCommand("Message " + p_sText);
		}

		public Result LoadLocalString(ref string p_sText, string p_sID)
		{
			return ServerApplication.Strings.LoadLocalString(ref p_sText, this, p_sID);
		}

		public Control FindControl(string p_sID)
		{
			return AllControls(Page).FirstOrDefault(p_objControl => p_objControl.ID == p_sID);
		}

		public string GetDecoratedName(string p_sID)
		{
			Control p_objControl = FindControl(p_sID);
			return p_objControl == null ? "" : p_objControl.ClientID;
		}

		/// <summary>
		/// Loads the user control at p_sPath into the container with that ClientID or id, in place of what it held.
		/// </summary>
		public Result SwapView(string p_sContainer, string p_sPath)
		{
			Result result = Result.Success;
			Control p_objContainer = FindContainer(p_sContainer);
			if(p_objContainer != null)
			{
				LoadView(p_objContainer, p_sPath);
				m_odViews[p_objContainer.ClientID] = p_sPath;
				result += Page.AddCommand("SwapView " + p_objContainer.ClientID + " " + p_sPath);
			}
			else
			{
				result += new Result(this, 0, ResultSeverity.Error, "Unable to find container " + p_sContainer + " in SwapView().");
			}
			return result;
		}

		/// <summary>
		/// Loads the remembered views again, in order; a view whose container is gone is forgotten.
		/// </summary>
		internal void LoadViews()
		{
			foreach(string p_sContainer in m_odViews.Keys.Cast<string>().ToList())
			{
				Control p_objContainer = FindContainer(p_sContainer);
				if(p_objContainer == null)
				{
					m_odViews.Remove(p_sContainer);
				}
				else
				{
					LoadView(p_objContainer, (string)m_odViews[p_sContainer]);
				}
			}
		}

		private Control FindContainer(string p_sContainer)
		{
			return AllControls(Page).FirstOrDefault(p_objControl => p_objControl is UserControlContainer &&
				(p_objControl.ClientID == p_sContainer || p_objControl.ID == p_sContainer));
		}

		/// <summary>
		/// Replaces a container's view; the old view's nested views and control values are forgotten.
		/// </summary>
		private void LoadView(Control p_objContainer, string p_sPath)
		{
			foreach(Control p_objOld in p_objContainer.Controls)
			{
				foreach(string p_sKey in m_odViews.Keys.Cast<string>().Where(p_sKey => p_sKey.StartsWith(p_objOld.ClientID + "_")).ToList())
				{
					m_odViews.Remove(p_sKey);
				}
				foreach(string p_sKey in ControlValues.Keys.Cast<string>().Where(p_sKey => p_sKey.StartsWith(p_objOld.UniqueID + "$")).ToList())
				{
					ControlValues.Remove(p_sKey);
				}
			}
			p_objContainer.Controls.Clear();
			Control p_objView = Page.LoadControl(p_sPath);
			p_objView.ID = Path.GetFileNameWithoutExtension(p_sPath);
			p_objContainer.Controls.Add(p_objView);
		}

		internal static IEnumerable<Control> AllControls(Control p_objParent)
		{
			foreach(Control p_objChild in p_objParent.Controls)
			{
				yield return p_objChild;
				foreach(Control p_objDescendant in AllControls(p_objChild))
				{
					yield return p_objDescendant;
				}
			}
		}
		#endregion

		#region Child applets
		/// <summary>
		/// Creates the child applet, hands it the arguments, runs its InitView and opens its page as a popup;
		/// p_edOnClose gets the values that the child closes with.
		/// </summary>
		public Result CallChildApplet(string p_sMoniker, EventDelegate p_edOnClose, object[] p_objArgs)
		{
			Result result = Result.Success;
			ChildVisualApplet p_objChild = NewComponent(p_sMoniker, CurrentUser) as ChildVisualApplet;
			if(p_objChild != null)
			{
				p_objChild.CurrentUser = CurrentUser;
				p_objChild.Parent = this;
				p_objChild.m_edOnClose = p_edOnClose;
				p_objChild.Arguments = p_objArgs;
				Child = p_objChild;
				result += p_objChild.InitView();
				if(result.IsSuccess)
				{
					result += Page.AddCommand("OpenPopup " + VirtualPathUtility.ToAbsolute(p_objChild.ViewPage));
				}
			}
			else
			{
				result += new Result(this, 0, ResultSeverity.Error, "Unable to create " + p_sMoniker + " in CallChildApplet().");
			}
			return result;
		}

		/// <summary>
		/// Closes this child applet's popup and hands the return values to the parent's delegate.
		/// </summary>
		protected Result CloseApplet(params object[] p_objReturnValues)
		{
			Result result = Result.Success;
			result += Page.AddCommand("ClosePopup " + VirtualPathUtility.ToAbsolute(ViewPage));
			Parent.Child = null;
			result += m_edOnClose(p_objReturnValues);
			return result;
		}
		#endregion
	}
}
