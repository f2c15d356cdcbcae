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
	/// Command that imports text lists from a file or exports them to one, either through a dialog
	/// or from batch arguments.
	/// </summary>
	[TypeGuid("{D75434A7-7D1A-4add-8F10-7CFF82D18CF6}")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/_cds_cmd_import_export_text_lists.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/export_import_textlists.htm")]
	/// <summary>
	/// Summary description for GeneralImportExportTextListCommand.
	/// </summary>
	public class GeneralImportExportTextListCommand : IStandardCommand
	{
		#region Batch related attributes and members

        private readonly static string[] BATCH_COMMAND = new string[] { "textlist", "import_export" };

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
                return Strings.TextListImportExport_Description;
			}
		}

		// the name in the menu and the tool tip
		public string Name
		{
			get
			{
                return Strings.TextListImportExport_Name;
			}
		}

        /// <summary>
        /// Unlike the other text list commands, this one is enabled whenever a primary project
        /// exists, even if no global text list is open.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject != null;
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
			TextListEditor textlistEditor = null;
			if (arguments == null)
                throw new ArgumentNullException("arguments");
			// Valid argument counts are 0, meaning the dialog, 1, accepted but doing nothing, and
			// 5. Any other count throws.
			if (arguments.Length > 1 && arguments.Length != 5)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			if (arguments.Length == 0)
			{
				textlistEditor = TextListCommandHelper.CurrentTextListEditor;
			}
			// if parameter: call Import/Export function with parameters
			if (arguments.Length == 5)
			{
				string importFileName, exportFileName;
                ImportExportTypes importExportType = ImportExportTypes.Export;	// default value
				importFileName = arguments[0];
				exportFileName = arguments[1];
				uint importExportValue = 0u;	// enum ID as number
				int projectHandle;
				Guid applicationGuid;

				// Only mode values 0 to 3 are accepted; anything else, or text that does not
				// parse, falls back to Export.
				if (uint.TryParse(arguments[2], out importExportValue) && importExportValue < 4u)
                {
					importExportType = (ImportExportTypes)importExportValue;
				}
				
                // An unparsable handle falls back to the primary project, which throws if no
                // project is open.
                if (!int.TryParse(arguments[3], out projectHandle))
                {
                    projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }

				try
				{
					// An invalid GUID becomes Guid.Empty rather than aborting the command.
					applicationGuid = new Guid(arguments[4]);
				}
				catch
				{
					applicationGuid = Guid.Empty;
				}
				
				ImportExportDialogHelper.ImportExportFromFile(importFileName, exportFileName, importExportType, projectHandle, applicationGuid);
			}
			else if (textlistEditor != null)	
			{
				// open the ImportExportDialog
				// -----------------------------
				ImportExportDialog dlg = new ImportExportDialog();
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					APEnvironment.Engine.EditorManager.SaveAllEditors(true);
					textlistEditor.ImportExportFromFile(dlg.ImportFileName, dlg.ExportFileName, dlg.ImportExportType);
				}
				// The dialog choices are stored even when the dialog is cancelled.
				OptionHelper.LastTextListImportExportType = (uint)dlg.ImportExportType;
				OptionHelper.LastTextListImportFileName = dlg.ImportFileName;
				OptionHelper.LastTextListExportFileName = dlg.ExportFileName;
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
				return GeneralImportExportTextListCommand.BATCH_COMMAND;
			}
		}

		#endregion
	}
}
