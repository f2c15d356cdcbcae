/*
 * Imports one or more files into a project from the context menu. The target is either the
 * currently selected node or a project handle and object guid given as arguments.
 * CreateBatchArguments collects file paths from an open-file dialog and packs them into one
 * semicolon-joined argument, which ExecuteBatch later splits, sorts and reads as UTF-8 text. For
 * each file, ExecuteBatch uses the signature importer if the target object has a valid signature,
 * and the common device importer otherwise. The loop stops at the first import that returns an
 * error.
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

    [TypeGuid("{7151012c-f5f8-4b6c-8d2f-51485eb85c05}")]
    public class ImportContextMenuCommand : IStandardCommand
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

        public bool Enabled
        {
            get
            {
                return CommonRoutines.IsImportMenuEnable(SystemInstances.Engine.Projects.PrimaryProject);
            }
        }
        
        /// <summary>
        /// Returns a single-element array holding every chosen path joined by ';', which is the
        /// shape ExecuteBatch accepts in its one-argument case; returns null when the dialog is not
        /// confirmed with OK.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = Strings.SaveFileDialog_Filter;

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

        /// <summary>
        /// Execute per Browse.
        /// </summary>
        /// <param name="arguments">Arguments: semicolon-separated file paths, optionally followed by the project handle and the object guid.
        /// If only the file paths are given, use currently selected Node.</param>
        public void ExecuteBatch(string[] arguments)
        {
            int handle = 0;
            
   			Guid objectGuid = Guid.Empty;
            
            bool bCorrect = false;
            bool foundProject = false;
            bool foundObject = false;
            
            // With only the file list given, the target comes from the first selected node of the
            // primary project, so at least one node must be selected.
            if (arguments.Length == 1)
            {
                var primaryProject = SystemInstances.Engine.Projects.PrimaryProject;

                var deviceNode = primaryProject.SelectedSVNodes[0];
                handle = deviceNode.ProjectHandle;
                objectGuid = deviceNode.ObjectGuid;
                bCorrect = true;
            }
            else if (arguments.Length == 3)
            {
				// With three arguments, the file list must be non-empty, arguments[1] must parse
				// as an integer handle and arguments[2] as a guid; if any check fails, bCorrect
				// stays false and nothing is imported.
				if (!string.IsNullOrEmpty(arguments[0]))
				{
					foundProject = int.TryParse(arguments[1], out handle);
					foundObject = Guid.TryParse(arguments[2], out objectGuid);
					bCorrect = foundProject && foundObject;
				}
            }

             if (bCorrect)
            {
                // Imports go to the top level (Guid.Empty) when RedundancyHelper reports the
                // target as a CPU, and under the target object otherwise.
                Guid parentGuid = CodeBase.Helper.RedundancyHelper.IsCpu(handle, objectGuid) ? Guid.Empty : objectGuid;
                string error = string.Empty;
				string[] files = arguments[0].Split(';');
				// Files are processed in case-insensitive ordinal order: "b.xml;A.xml" is handled
				// as A.xml first, then b.xml.
				Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                foreach(string fileAbsolutePath in files) {
	                string read = File.ReadAllText(fileAbsolutePath, Encoding.UTF8);
	                string filename = Path.GetFileName(fileAbsolutePath);
                    // The signature check depends only on handle and objectGuid, so every file in
                    // the batch takes the same branch; only the file name, not its directory, is
                    // passed to the importers together with the text.
                    if (SignatureRoutines.IsValidSignature(handle, SystemInstances.ObjectMgr.GetMetaObjectStub(handle, objectGuid)))
                    {
                        error = SignatureRoutines.Import(filename, read, handle, parentGuid, "", false);
						if (!String.IsNullOrEmpty(error)) {
							break;
						}
                    }
                    else
                    {
                        // The device importer receives the exportable types registered with the
                        // IStoreExportableDeviceBinding system instance.
                        var types = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>().GetTypes();
                        var commonRoutines = new CommonRoutines();
                        error = commonRoutines.Import(filename, read,
                                                             handle, types, parentGuid);
						// The first non-empty error ends the batch, and the remaining sorted files
						// are not imported.
						if (!String.IsNullOrEmpty(error)) {
							break;
						}
                    }
                }
            }
        }

        /// <summary>
        /// Returns its argument, so the command appears only in context menus;
        /// ImportMainMenuCommand uses the opposite test.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public bool IsVisible(bool bContextMenu)
        {
            return bContextMenu;
        }

        public void RemovedFromUI()
        {
        }
    }
}
