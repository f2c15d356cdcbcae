/*
 * Drop-down toolbar command that lists each application of the primary project as
 * "device.application", followed by one extra "POUs" entry, and switches the active application
 * when an entry is chosen. Subcommands and SubCommandsGuid walk the same application enumeration,
 * so name i matches GUID i and "POUs" sits at the index equal to the GUID count. CurrentText maps
 * the active application back to its entry. ExecuteBatch maps chosen text back to an application
 * or, failing a match, to POUs mode, then raises the shared change event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Implements an <see cref="ICommand"/> to select the active application from a drop down list.
	/// </summary>
	[TypeGuid("{CB65A30D-212C-4492-9881-4EDBD0CC60BB}")]
	public class ApplicationListCommand : ITextCommand3
	{
		#region Constants

		/// <summary>
		/// Batch path of this command; the same array instance is returned by BatchCommand and put
		/// into batch exceptions.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "applicationlistcommand" };

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public ApplicationListCommand()
		{	
		}

		#endregion

		#region ICommand Members

		/// <summary>
		/// Overrides <see cref="ICommand.LargeIcon"/>.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
                                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesLarge.ico");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Description"/>.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationListCommand_Description");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.Name"/>.
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ApplicationListCommand_Name");
			}
		}

		/// <summary>
		/// Overrides <see cref="ICommand.SmallIcon"/>.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
                                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.DevicesSmall.ico");
			}
		}

		/// <summary>
		/// Implements <see cref="ICommand.BatchCommand"/>.
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion

		#region AbstractViewCommand overrides

		protected Guid FactoryGuid
		{
			get
			{
			    return Guid.Empty;
			}
		}
		#endregion

                /// <summary>
                /// Rebuilt on each read from the current project. Example: applications A1 on
                /// device D1 and A2 on D2 give ["D1.A1", "D2.A2", "POUs"]; with no project or no
                /// applications the result is empty, without the "POUs" entry.
                /// </summary>
                public string[] Subcommands
                {
                        get
                        {
                                if (APEnvironment.Engine.Projects.PrimaryProject != null) 
                                {
                                        IEnumerable<IMetaObjectStub> apps  = HMICommon.GetAllApplications();
                                        if (apps.Count() == 0)
                                        {
                                                return new string[0];
                                        }
                                        else
                                        {
                                                List<string> appNames = new List<string>();
                                                foreach (IMetaObjectStub app in apps)
                                                {
                                                        // The prefix is the name of the device returned for
                                                        // this application; ExecuteBatch rebuilds the same
                                                        // string to find the application again.
                                                        IMetaObjectStub selectedDevice = HMICommon.GetDevice(app);
                                                        appNames.Add(selectedDevice.Name + "." + app.Name);
                                                }
                                                
                                                // Appended last so its index equals the number of
                                                // applications, which CurrentText relies on.
                                                appNames.Add("POUs");
					
                                                return appNames.ToArray();
                                        }
                                }
                                else
                                {
                                        return new string[0];
                                }
                        }
                }

                /// <summary>
                /// Same enumeration and order as Subcommands but holding only the application
                /// GUIDs, so it has one element fewer than Subcommands whenever applications exist.
                /// </summary>
                private Guid[] SubCommandsGuid
                {
                        get
                        {
                                if (APEnvironment.Engine.Projects.PrimaryProject != null) 
                                {
                                        IEnumerable<IMetaObjectStub> apps  = HMICommon.GetAllApplications();
                                        if (apps.Count() == 0)
                                        {
                                                return new Guid[0];
                                        }
                                        else
                                        {
                                                List<Guid> appNames = new List<Guid>();
                                                foreach (IMetaObjectStub app in apps)
                                                {                       
                                                        appNames.Add(app.ObjectGuid);
                                                }
					
                                                return appNames.ToArray();
                                        }
                                }
                                else
                                {
                                        return new Guid[0];
                                }
                        }
                }

                public string ToolTipText
                {
                        get
                        {
                                return Name;
                        }
                }

                public Boolean IsVisible(Boolean bContextMenu)
                {
                        // Shown only in menus and toolbars, never in context menus, and only while
                        // the HMI perspective option is on.
                        return (!bContextMenu && OptionHelper.UseHmiPerspective);
                }

		/// <summary>
		/// Checks if this <see cref="ICommand"/> is currently enabled within the UI.
		/// </summary>
		public virtual bool Enabled
		{
                        get { return true; }
		}

		public void AddedToUI()  
		{

		}

		public void RemovedFromUI()
		{

		} 

		public Guid Category
		{
			get
			{
				// Shares the category GUID of the view commands defined in AbstractViewCommand.
				return AbstractViewCommand.GUID_VIEWCOMMANDCATEGORY;
			}
		}

                /// <summary>
                /// Gets the currently displayed text of the tool bar item this command manages.
                /// </summary>
                public string CurrentText
                {
                        // Finds the index of the active application by linear search. With GUIDs
                        // [g1, g2] and g2 active, the loop stops at 1 and shows "D2.A2"; if the
                        // active GUID is not listed the loop ends at 2, the "POUs" slot. POUs mode
                        // forces that last slot whichever application is active.
                        get
                        {
                                int activeApp = 0;
                                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                                if (primaryProject == null)
                                        return string.Empty;

                                // Both arrays come from separate queries and the index found in
                                // one is used in the other, so both must see the same application
                                // list.
                                Guid[] subcommandsGuid = SubCommandsGuid;

                                // Guards the index below: without applications the list is empty
                                // and there is no "POUs" slot to fall back on.
                                if (this.Subcommands.Length == 0)
                                        return string.Empty;

                                foreach (Guid refGuid in subcommandsGuid)
                                {
                                        if (primaryProject.ActiveApplication == refGuid)
                                                break;
                                        activeApp++;
                                }

                                if (HMICommon.POUsActive)
                                {
                                        activeApp = subcommandsGuid.Length;
                                }

                                return (this.Subcommands[activeApp]);                                
                        }
                }

                /// <summary>
                /// Gets whether this list is contains only fixed text (<see cref="DropDownListStyle.Static"/>) or if the list may be edited by the user (<see cref="DropDownListStyle.Editable"/>).
                /// </summary>
                public DropDownListStyle DropDownListStyle
                {
                        get
                        {
                                // Static keeps the list to fixed entries rather than user-typed
                                // text.
                                return DropDownListStyle.Static;
                        }
                }

                /// <summary>
                /// The list items which shall be displayed by the tool bar item this command manages.
                /// </summary>
                public string[] ListItems
                {
                        get
                        {
                                // Same source as CurrentText, so the current text is taken from
                                // these same items.
                                return Subcommands;
                        }
                }

                /// <summary>
                /// Takes the selected list entry as its argument and turns it into either an active
                /// application or POUs mode. Both branches end by raising the
                /// active-application-changed event so open views refresh.
                /// </summary>
                public virtual void ExecuteBatch(string[] arguments)
                {
                        if (arguments == null)
                        {
                                throw new ArgumentNullException("arguments");
                        }
                        // At most one argument is accepted: the chosen entry text.
                        if (arguments.Length > 1)
                        {
                                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
                        }
                        // Needs the UI frame and a primary project; otherwise the command is
                        // reported as interactive-only.
                        if (APEnvironment.Engine.Frame == null || APEnvironment.Engine.Projects.PrimaryProject == null)
                        {
                                throw new BatchInteractiveException(BatchCommand);
                        }

                        Guid refGuid = Guid.Empty;
                        
                        IEnumerable<IMetaObjectStub> apps = HMICommon.GetAllApplications();
                        // With no applications there is nothing to select, so this is treated like
                        // the missing-frame case.
                        if (apps.Count() == 0)
                        {
                                throw new BatchInteractiveException(BatchCommand);
                        }
                        
                        foreach (IMetaObjectStub app in apps)
                        {       
                                // Exact, case-sensitive comparison against the same
                                // "device.application" string Subcommands shows, e.g. "D1.A1"; the
                                // first match wins.
                                if (HMICommon.GetDevice(app).Name + "." + app.Name == arguments[0])
                                {
                                        refGuid = app.ObjectGuid;
                                        break;
                                }
                        }
                        
                        // Any text that names no application, including the "POUs" entry, falls
                        // through to POUs mode and leaves ActiveApplication unchanged.
                        if (refGuid != Guid.Empty)
                        {
                                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

                                Debug.Assert(primaryProject != null);
                                // Update all active objects views
                                HMICommon.POUsActive = false;
                                // Set after POUs mode is cleared, because CurrentText gives POUs
                                // mode priority over the active application.
                                primaryProject.ActiveApplication = refGuid;
                                HMIViewsUpdater.Singleton.CallActiveApplicationChangedEvent();
                        }
                        else
                        {
                                Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
                                HMICommon.POUsActive = true;
                                HMIViewsUpdater.Singleton.CallActiveApplicationChangedEvent();
                        }
                }
		#region ITextCommand members

		/// <summary>
		/// The selected text becomes the single batch argument unchanged, whether or not invoked
		/// from a context menu.
		/// </summary>
		public string[] CreateBatchArguments(string stText, bool bInvokedByContextMenu)
		{		
			return new string[]{stText};
		}

                /// <summary>
                /// Same single-argument form as the overload above.
                /// </summary>
                public string[] CreateBatchArguments(string stText)
                {		
			return new string[]{stText};
		}

		#endregion

	}
}
