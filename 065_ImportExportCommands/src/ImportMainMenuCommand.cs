/*
 * Imports one or more files into the primary project from the main menu. CreateBatchArguments lets
 * the user pick several files and joins their paths with ';' into a single argument. ExecuteBatch
 * splits that argument, sorts the paths and reads each file as UTF-8. It then passes each file to
 * the common device importer with the primary project's handle and an empty parent guid. The first
 * import that returns an error stops the batch.
 */
namespace ImportExport.Commands
{
    using System;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    [TypeGuid("{89ff3723-f506-45f3-832b-ec13d57e20c3}")]
    public class ImportMainMenuCommand : IStandardCommand
    {
        public string[] BatchCommand
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1819:Properties should not return arrays", Justification = "Required by external interface")]

            get { return null; }
        }

        public Guid Category
        {
            get
            {
                return CodeBase.Guids.CommandCategoryGuids.DeviceCommandCategoryGuid;
            }
        }

        public string Description
        {
            get { return null; }
        }

        /// <summary>
        /// The command is enabled whenever a primary project exists, with no further check on the
        /// selection.
        /// </summary>
        public bool Enabled
        {
            get
            {
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                return project != null;
            }
        }

		public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return Strings.ImportCommand_Name; }
        }

		public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        public string ToolTipText
        {
            get { return null; }
        }

        public string[] CreateBatchArguments()
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = Strings.SaveFileDialog_Filter;
                // Multiselect lets several files be chosen; their paths are joined by ';' into one
                // argument, and null is returned when the dialog is cancelled.
                dialog.Multiselect = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    string args = string.Join(";", dialog.FileNames);
                    string[] arguments = { args };
                    return arguments;
                }
            }

            return null;
        }

        public void AddedToUI()
        {
        }

        public void ExecuteBatch(string[] arguments)
        {
			// Only the one-argument form is handled; any other argument count imports nothing.
			if (arguments.Length == 1)
			{
				string[] files = arguments[0].Split(';');
				// Case-insensitive ordinal sort: "b.xml;A.xml" is imported as A.xml, then b.xml.
				Array.Sort(files, StringComparer.OrdinalIgnoreCase);
				foreach(string file in files) {
	                string read = File.ReadAllText(file, Encoding.UTF8);
	                string filename = Path.GetFileName(file);
                    var primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
					var types = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>().GetTypes();
					var commonRoutines = new CommonRoutines();
                    // Guid.Empty places each import at the top level of the primary project; only
                    // the file name, without its directory, goes to the importer.
                    string error = commonRoutines.Import(filename, read,
                                                         primaryProject.Handle, types, Guid.Empty);
					// The first non-empty error ends the loop, and the files after it are skipped.
					if (!String.IsNullOrEmpty(error)) {
						break;
					}
				}
			}
        }

        /// <summary>
        /// Returns the negation of its argument, so the command appears only outside context menus.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public void RemovedFromUI()
        {
        }
    }
}
