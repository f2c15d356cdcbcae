using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.DeviceBinding;
using CodeBase.Guids;

namespace ImportExport.Commands
{
    /// <summary>
    /// Defines export command for project explorer selected order nodes
    /// </summary>
    [TypeGuid("{444ee3df-e25a-487d-9052-c9a900399c1f}")]
    public class ExportContextMenuCommand : IStandardCommand
    {
        #region Methods...


        /// <summary>
        /// The method asks the user for the export file to be used for batch processing.
        /// </summary>
        /// <returns>
        /// Returns the selected file name as batch argument, or <b>null</b> if the dialog was cancelled.
        /// </returns>
        public string[] CreateBatchArguments()
        {
            // The dialog is disposed on every path; only the chosen path is returned, so a
            // recorded batch carries just the target file and no object identity.
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = Strings.SaveFileDialog_Filter;

                // Any result other than OK, including closing the dialog, yields null so no batch
                // entry is recorded.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return new string[] { saveFileDialog.FileName };
                }
            }

            return null;
        }

        /// <summary>
        /// The method will be called by the ElreVia-Environment after the submenu,
        /// toolbar, etc. were built and the command can initialize itself.<br/>
        /// <br/>
        /// <b>Development notes -</b><br/>
        /// If the command uses an icon file, it should set the Category
        /// and the SmallIcon property in the OnSetupCommands method of the plugin
        /// class.<br/>
        /// <br/>
        /// To retrieve your IStandardCommand object for the command you should not
        /// use the <b>ICommandManager.GetCommand()</b> method but the name
        /// string returned in the <b>IPlugIn.GetStandardCommandNamespace()</b>
        /// method - if you don't use a namespace you can use the name string you
        /// returned in the <b>Name</b> property.<br/>
        /// </summary>
        /// <seealso cref="_3S.ElreVia.Core.Commands.ICommand.AddedToUI();"/>
        public void AddedToUI()
        {
        }

        /// <inheritdoc/>
        public string[] BatchCommand
        {
            get
            {
                return null;
            }
        }

        /// <inheritdoc/>
        public Guid Category
        {
            get
            {
                return CommandCategoryGuids.DeviceCommandCategoryGuid;
            }
        }

        /// <inheritdoc/>
        public string Description
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The method executes the command when a batch is played back.<br/>
        /// <br/>
        /// <b>Development notes -</b><br/>
        /// This method should be able to deal with batch commands recorded in past
        /// versions of your plugin, so no changes have to be made to a batch
        /// command array returned by <b>CreateBatchArguments()</b> in different
        /// versions. Unfortunately this also means, the content of the batch
        /// command should not hold any information about inner variables of your
        /// plugin.
        /// </summary>
        /// <param name="arguments">The string array recorded while building.</param>
        public void ExecuteBatch(string[] arguments)
        {
            // Zero and Guid.Empty stay in place unless one of the two accepted argument shapes
            // below fills them, and isValidExport guards their use.
            int projectHandle = 0;
            Guid objectGuid = Guid.Empty;

            bool isValidExport = false;

            // If only 1 argument is given, export the selected node of the primary project
            if (arguments.Length == 1 && !string.IsNullOrEmpty(arguments[0]))
            {
                // With a single argument the exported object comes from the live selection at
                // playback time, not from when the batch was recorded.
                var prj = SystemInstances.Engine.Projects.PrimaryProject;
                // Exactly one selected node is required; zero or several nodes leave the export
                // skipped without any message.
                if (prj != null && prj.SelectedSVNodes.Length == 1)
                {
                    // Primary project's selected node to be exported
                    var sv = prj.SelectedSVNodes[0];
                    projectHandle = sv.ProjectHandle;
                    objectGuid = sv.ObjectGuid;
                    isValidExport = true;
                }
            }
            else if (arguments.Length == 3 && !string.IsNullOrEmpty(arguments[0]) &&
                    !string.IsNullOrEmpty(arguments[1]) && !string.IsNullOrEmpty(arguments[2]) &&
                    int.TryParse(arguments[1], out projectHandle) && Guid.TryParse(arguments[2], out objectGuid))

            {
                isValidExport = true;
            }

            // Any other argument count, or an empty file name, falls through here and writes
            // nothing.
            if (isValidExport)
            {
                string exportResult = string.Empty;

                // Signature objects take their own export path; everything else goes through the
                // device bindings.
                if (SignatureRoutines.IsValidSignature(projectHandle, SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid)))
                {
                    exportResult = SignatureRoutines.Export(projectHandle, objectGuid, string.Empty, false);
                    // An empty signature export returns before the file is touched, so an existing
                    // target file is left unchanged.
                    if (string.IsNullOrEmpty(exportResult))
                    {
                        return;
                    }
                }
                else
                {
                    // Every exportable binding type must be registered with the adapter before
                    // loading, otherwise devices of unregistered types are not loaded.
                    IStoreExportableDeviceBinding Bindings = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>();
                    DeviceAdapter TypeAdapter = new DeviceAdapter();

                    foreach (Type type in Bindings.GetTypes())
                    {
                        TypeAdapter.AddDeviceBindType(type);
                    }
                    var cr = new CommonRoutines();
                    // The selected object and its sub-objects are collected so the export covers
                    // the whole subtree under the node.
                    var contents = CommonRoutines.GetSubObjectGuids(projectHandle, new[] { objectGuid });
                    var deviceContents = TypeAdapter.LoadDevices(projectHandle, contents, false);
                    exportResult = cr.Export(deviceContents, false);
                }

                // The result is written as one line with a trailing newline, replacing any
                // existing file; UTF-8 here writes a byte order mark.
                System.IO.File.WriteAllLines(arguments[0], new[] { exportResult }, Encoding.UTF8);
            }
        }

        /// <summary>
        /// The method returns if the command is visible in the context menu.
        /// </summary>
        /// <param name="bContextMenu"><b>True</b> if the context menu is displayed. <b>False</b> if the toolbar is displayed.</param>
        /// <returns>
        /// The method returns <b>false</b>, if not.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public bool IsVisible(bool bContextMenu)
        {
            // Shown only in the context menu; the main menu command uses the opposite rule, so
            // each surface gets exactly one export entry.
            return bContextMenu;
        }

        /// <summary>
        /// The method will be called by the ElreVia-Environment before the
        /// command list is switched, the plugin will be unloaded or 
        /// cleanup routines will be called. The command should remove
        /// the command from the internal observing list.<br/>
        /// <br/>
        /// Note: The RemovedFromUI method does <b>not</b> mean that the
        /// plugin is currently exited from the system!
        /// </summary>
        /// <seealso cref="_3S.ElreVia.Core.Commands.ICommand.RemovedFromUI();"/>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Property <c>Enabled</c> indicates if command is grayed or not.
        /// </summary>
        public bool Enabled { get { return CommonRoutines.IsExportMenuEnable(SystemInstances.Engine.Projects.PrimaryProject); } }

        /// <inheritdoc/>
        public System.Drawing.Icon LargeIcon
        {
            get
            {
                // no large icon needed
                return null;
            }
        }

        /// <inheritdoc/>
        public string Name
        {
            get
            {
                return Strings.ExportCommand_Name;
            }
        }

        /// <inheritdoc/>
        public Icon SmallIcon
        {
            get
            {
                // No icon needed
                return null;
            }
        }

        /// <inheritdoc/>
        public string ToolTipText
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
