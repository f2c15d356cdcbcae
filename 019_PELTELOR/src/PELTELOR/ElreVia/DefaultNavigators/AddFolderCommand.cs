using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Command that adds a folder to the active navigator.
	/// </summary>
	[TypeGuid("{10DE7ED7-34FE-4ac3-97D1-97ED66E7874E}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_add_folder.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Add_Folder.htm")]
	[AssociatedOnlineHelpTopic("core.NavigatorControl.Objects.chm::/Add_Folder....htm")]
	public class AddFolderCommand : IStandardCommand
	{
		#region Command batch arguments
		#region CreateBatchArguments
		//========================================
		/// <summary>
		/// Create the array of the batch arguments
		/// </summary>
		/// <returns>Array of the batch arguments</returns>
		/// <remarks>
		/// Defines the batch argument association for an appropiate command. 
		/// Implementation of interface from Command
		/// </remarks>
		public string[] CreateBatchArguments()
		{
			return new string[]{};
		}
		#endregion

		#region ExecuteBatch
		//========================================
		/// <summary>
		/// Execute the current command.
		/// </summary>
		/// <param name="arguments">Arguments of command</param>
		public void ExecuteBatch(string[] arguments)
		{
			// Does nothing when the active view is not a navigator, so the batch arguments are
			// ignored and no dialog is shown.
			INavigatorControl iObjectSelection = ActiveNavigatorControl;
			if (iObjectSelection != null)
			{
				Debug.Assert(APEnvironment.Engine.Frame != null);
				// A single selected node becomes the parent of the new folder; with zero or
				// several selected, the folder goes to the root of the structured view.
				ISVNode node = iObjectSelection.SelectedSVNodes.Length == 1 ? iObjectSelection.SelectedSVNodes[0] : null;
				AddFolderDialog dlg = new AddFolderDialog();
				if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					// Trimmed so a name with leading or trailing spaces still matches an existing
					// folder of the same name below.
					string strFolderName = dlg.FolderName.Trim();
					int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
					// The callback data of the navigator carries its filter; any other value falls
					// back to Filter.TechnicalDevice, which is not an HMI filter, so the reuse
					// step below is skipped.
					int iFilter = (iObjectSelection.CallbackData != null && iObjectSelection.CallbackData is Filter) ? (int)(Filter)iObjectSelection.CallbackData : (int)Filter.TechnicalDevice;
					IStructuredView structView = APEnvironment.ObjectMgr.GetStructuredView(iProjectHandle, iObjectSelection.StructuredViewGuid);

					// In HMI views an existing folder with the same name is only registered for
					// this view instead of being created again, and listeners are notified so the
					// views refresh. The method returns without adding an object in that case.
					if (HMICommon.IsHMIFilter((Filter)iFilter))
					{
						// Without a selected node the search covers the top level of the
						// structured view, which matches where a new folder would be placed.
						ISVNode[] arNodes = structView.Children;
						if (node != null)
							arNodes = node.Children;
						foreach (var child in arNodes)
						{
							if (child.IsFolder && child.Name == strFolderName)
							{
								HMICommon.AddFolderInView(child.ObjectGuid, iObjectSelection);
								HMIViewsUpdater.Singleton.CallActiveApplicationChangedEvent();
								return;
							}
						}
					}
					FolderObject folder = new FolderObject();
					folder.StructuredViewGuid = iObjectSelection.StructuredViewGuid;
					Guid folderObjectGuid = Guid.NewGuid();
					// Registered for this view before the object is added, so the folder is
					// already known to the view when the add takes effect.
					HMICommon.AddFolderInView(folderObjectGuid, iObjectSelection);
					
					// The -1 is passed straight through as the position argument of AddObject.
					if (node != null)
						node.AddObject(folderObjectGuid, folder, strFolderName, -1);
					else{
						Debug.Assert(structView != null);
						structView.AddObject(folderObjectGuid, folder, strFolderName);
					}
				}
			}
		}
		#endregion

		#region AddedToUI
		//========================================
		/// <summary>
		/// Called by the UI when this command is added; i.e. during startup.
		/// </summary>
		/// <remarks>
		/// Implementation of interface from StandardCommand
		/// </remarks>
		public void AddedToUI()
		{
		}
		#endregion

		#region RemovedFromUI
		//========================================
		/// <summary>
		/// Called by the UI when this command is removed before shutdown.
		/// </summary>
		/// <remarks>
		/// Implementation of interface from StandardCommand
		/// </remarks>
		public void RemovedFromUI()
		{
		}
		#endregion
		#endregion

		#region Public methods
		#region ToolTipText
		//========================================
		/// <summary>
		/// Tooltip text of command 'AddFolder'
		/// </summary>
		/// <remarks>
		/// Implementation of interface from StandardCommand
		/// </remarks>
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}
		#endregion

		#region IsVisible
		//========================================
		/// <summary>
		/// Visibility of the command
		/// </summary>
		/// <param name="bContextMenu">Show command in context menu</param>
		/// <remarks>
		/// Implementation of interface from StandardCommand
		/// </remarks>
		public bool IsVisible( bool bContextMenu )
		{
			// Outside a context menu the command is always shown; in a context menu only while a
			// navigator view is active.
			if (bContextMenu == false)
				return true;
			return ActiveNavigatorControl != null;
		}
		#endregion

		#region LargeIcon
		//========================================
		/// <summary>
		/// Large icon of the command
		/// </summary>
		/// <remarks>
		/// Implementation of interface from StandardCommand
		/// </remarks>
		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.FolderLarge.ico");
			}
		}
		#endregion

		#region Description
		//========================================
		/// <summary>
		/// Description of the command
		/// </summary>
		/// <remarks>
		/// Implementation of interface from StandardCommand
		/// </remarks>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AddFolderCommand_Description");
			}
		}
		#endregion

		#region Name
		//========================================
		/// <summary>
		/// Name of the command
		/// </summary>
		/// <remarks>
		/// Implementation of interface from StandardCommand
		/// </remarks>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AddFolderCommand_Name");
			}
		}
		#endregion

		#region Enabled
		//========================================
		/// <summary>
		/// Enabled state of the command
		/// </summary>
		public bool Enabled
		{
			get
			{
				// Without a primary project the command is disabled, and ExecuteBatch depends on
				// this because it reads the project handle without a null check.
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					INavigatorControl iOCS = ActiveNavigatorControl;
					if (iOCS == null)
						return false;
					ISVNode node = iOCS.SelectedSVNodes.Length == 1 ? iOCS.SelectedSVNodes[0] : null;
					if (node != null)
					{
						IMetaObjectStub mos = node.GetMetaObjectStub();
						// Folders may not be added below task objects.
						if (mos != null && typeof(ITaskObject).IsAssignableFrom(mos.ObjectType))
							return false;
					}
					// Several selected nodes give no single parent, so the command is enabled only
					// for zero or one selected node.
					return iOCS.SelectedSVNodes.Length <= 1;
				}
				return false;
			}
		}
		#endregion

		#region Category
		//========================================
		/// <summary>
		/// Category of the command
		/// </summary>
		public Guid Category
		{
			get
			{
				return GUID_OBJECTCOMMANDCATEGORY;
			}
		}
		#endregion

		#region SmallIcon
		//========================================
		/// <summary>
		/// Small icon of the command
		/// </summary>
		/// <remarks>
		/// Implementation of interface from StandardCommand
		/// </remarks>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.FolderSmall.ico");
			}
		}
		#endregion

		#region BatchCommand
		//========================================
		/// <summary>
		/// Batch command
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
		#endregion

		#region ActiveDispatcher
		//========================================
		/// <summary>
		/// Get the active navigator control
		/// </summary>
		/// <value>Navigator control or null</value>
		static INavigatorControl ActiveNavigatorControl
		{
			get
			{
				// Null when there is no frame or when the active view is not a navigator control;
				// callers treat null as "nothing to act on".
				if (APEnvironment.Engine.Frame == null)
					return null;
				return APEnvironment.Engine.Frame.ActiveView as INavigatorControl;
			}
		}
		#endregion
		#endregion

		#region Private members
		static readonly string[] BATCH_COMMAND = new string[] { "object", "addfolder"};	// eXplain: Batch command syntax:  object addfolder
		static readonly Guid GUID_OBJECTCOMMANDCATEGORY = new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}");	// eXplain: GUID of the command category
		#endregion
	}
}
