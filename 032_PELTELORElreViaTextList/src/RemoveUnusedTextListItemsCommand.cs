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
	/// Command that removes text list entries that are no longer referenced.
	/// </summary>
	[TypeGuid("{8F79C0EA-8087-42bc-B1EA-7A68481CBDEA}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_remove_unused_text_ids.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/remove_unused_text_ids.htm")]
	/// <summary>
	/// Summary description for RemoveUnusedTextListItems.
	/// </summary>
	public class RemoveUnusedTextListItemsCommand : IStandardCommand
	{
		#region Batch related attributes and members

        private readonly static string[] BATCH_COMMAND = new string[] { "textlist", "remove_unused_items" };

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
                return Strings.TextListRemoveUnusedItems_Description;
			}
		}

		// the name in the menu and the tool tip
		public string Name
		{
			get
			{
                return Strings.TextListRemoveUnusedItems_Name;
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
			Guid applicationGuid = Guid.Empty;
			// find out TextList of currently edited application
			TextListEditor textListEditor = null;
			if (arguments == null)
                throw new ArgumentNullException("arguments");
			// Accepts zero arguments, meaning the open editor, or one argument holding an
			// application GUID.
			if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			if (arguments.Length == 0)
			{
				textListEditor = TextListCommandHelper.CurrentTextListEditor;
			}
			if (arguments.Length == 1)
			{
				// A GUID that fails to parse becomes Guid.Empty, so the command then does nothing.
				try
				{
					applicationGuid = new Guid(arguments[0]);
				}
				catch
				{
					applicationGuid = Guid.Empty;
				}
			}
			if (applicationGuid != Guid.Empty || textListEditor != null)
			{
				if (textListEditor != null)
				{
					// With an editor open, the editor's own object GUID is used in place of any
					// argument.
					applicationGuid = textListEditor.ObjectGuid;
				}
				// Editors are saved first so that references still held in them are counted as
				// used.
				APEnvironment.Engine.EditorManager.SaveAllEditors(true);
				Utilities.RemoveUnusedTextListRecords(applicationGuid);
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
				return RemoveUnusedTextListItemsCommand.BATCH_COMMAND;
			}
		}

		#endregion
	}
}
