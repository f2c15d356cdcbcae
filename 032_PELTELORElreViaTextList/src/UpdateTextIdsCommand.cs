using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects; 
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Command that refreshes text IDs in every visualisation and visual manager object of a
	/// project.
	/// </summary>
	[TypeGuid("{808087AD-CAFF-4c87-9D7A-EC417B14F904}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_textlist_update_visualization_text_ids.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/update_visualization_text_ids.htm")]
	/// <summary>
	/// Summary description for UpdateTextIdsCommand.
	/// </summary>
	public class UpdateTextIdsCommand : IStandardCommand
	{
		#region Batch related attributes and members

        private readonly static string[] BATCH_COMMAND = new string[] { "textlist", "updatetextids" };

		/// <summary>
		/// Create the batch arguments from the current state of the command user interface.
		/// </summary>
		/// <returns>
		/// The array of batch arguments.
		/// </returns>
		public String[] CreateBatchArguments()
		{
            return new string[0];
		}

		#endregion
		#region ICommand Members

		public string ToolTipText
		{
			get
            {
                return Name;
			}
		}

        public bool IsVisible(bool bContextMenu)
        {
            return TextListCommandHelper.TextListEditorActive;
        }

		// the icon for the button
		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}
		#endregion

		#region IStandardCommand Members

		// the description for the status bar and online help 
		public string Description
		{
			get
			{
                return Strings.TextListUpdateTextIds_Description;
			}
		}

		// the name in the menu and the tool tip
		public string Name
		{
			get
			{
                return Strings.TextListUpdateTextIds_Name;
			}
		}

        public bool Enabled
        {
            get
            {
                TextListEditor textListEditor = TextListCommandHelper.CurrentTextListEditor;
                if (textListEditor != null && APEnvironment.ObjectMgr.GetMetaObjectStub(textListEditor.ProjectHandle, textListEditor.ObjectGuid).Name.Equals("GlobalTextList"))
                {
                    return true;
                }
                return false;
            }
        }

		/// <summary>
		/// Execute the command in the batch context.
		/// </summary>
		/// <param name="arguments">
		/// The arguments as specified at the command line or in the batch file.
		/// </param>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
                throw new ArgumentNullException("arguments");
			// Takes up to two arguments: a project handle, then an optional application GUID.
			if (arguments.Length > 2)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);
			int projectHandle = -1;
			Guid applicationGuid = Guid.Empty;
			// With no arguments the primary project is used; if there is none, the handle stays -1
			// and nothing runs.
			if (arguments.Length == 0)
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
					projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
			if (arguments.Length != 0)
			{
				// Unlike the other text list commands, a malformed argument here throws instead of
				// being ignored.
				if (!int.TryParse(arguments[0], out projectHandle))
				{
					throw new ArgumentException("Invalid argument for the project handle.");
				} 
			}
			if (arguments.Length > 1)
			{
				if (!Guid.TryParse(arguments[1], out applicationGuid))
				{
					throw new ArgumentException("Invalid argument for the application guid.");
				}
			}
			// A negative handle, whether from a missing project or parsed from the argument, skips
			// the update.
			if (projectHandle >= 0)
			{
				// Editors are saved before updating so that changes still open in them are
				// included.
				APEnvironment.Engine.EditorManager.SaveAllEditors(true);
				// Guid.Empty is passed on unchanged when no application GUID was given.
				Utilities.UpdateVisualizations(projectHandle, applicationGuid, true, false, "", "");
				Utilities.UpdateVisualManagerObjects(projectHandle, applicationGuid, null, true);
			}
		}
		#endregion

		#region IIntegratedComponent Members

		public void AddedToUI()
		{
		}

		#endregion

		#region IUIComponent Members

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(
						this.GetType(),
                        @"PELTELOR.ElreVia.TextList.Resources.ImportSmall.ico");
			}
		}

		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// Category for this component.
		/// </summary>
		public Guid Category
		{
			get
			{
				return TextListCommandCategory.Guid;
			}
		}

		#endregion

		#region IBatchCapable Members

		/// <summary>
		/// The name(s) of the batch command.
		/// </summary>
		public string[] BatchCommand
		{
			get
			{
				return UpdateTextIdsCommand.BATCH_COMMAND;
			}
		}

		#endregion
	}
}
