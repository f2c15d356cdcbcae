using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using CodeBase.DeviceBinding;
using CodeBase.Guids;

namespace ImportExport.Commands
{
    /// <summary>
    /// Defines export command for main menu devices node
    /// </summary>
    [TypeGuid("{9ecea188-cfc9-4df2-848c-5650593715a9}")]
    public class ExportMainMenuCommand : IStandardCommand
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
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = Strings.SaveFileDialog_Filter;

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
        /// use the <b>ICommandManager.GetCommand()</b>method but the name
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
        /// The method will be called by the ElreVia-Environment after the
        /// command list is switched, the plugin will be loaded or some
        /// other setup routine is called - it reflects the current context/frame
        /// status in order to be able to update its enabled status.<br/>
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Only an open primary project is checked; unlike the context menu command, no
                // selection is needed because the whole project is exported.
                IProject project = SystemInstances.Engine.Projects.PrimaryProject;

                // Enable command only if a primary project is open
                return project != null;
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
            // Only the single file-name argument is accepted; any other shape, or no primary
            // project, makes playback a no-op.
            if (arguments.Length == 1 && !string.IsNullOrEmpty(arguments[0]))
            {
                var project = SystemInstances.Engine.Projects.PrimaryProject;

                if (project != null)
                {
                    // All exportable binding types are registered first, so that loading picks up
                    // every device kind the bindings know about.
                    IStoreExportableDeviceBinding Bindings = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>();
                    DeviceAdapter TypeAdapter = new DeviceAdapter();

                    foreach (Type type in Bindings.GetTypes())
                    {
                        TypeAdapter.AddDeviceBindType(type);
                    }

                    var projectHandle = project.Handle;
                    // Devices are loaded for the whole project rather than for a selected subtree,
                    // which is what distinguishes this command from the context menu one.
                    var devices = TypeAdapter.LoadDevices(projectHandle, false, true);

                    // Main menu devices node needs to be exported
                    var exportResult = new CommonRoutines().Export(devices, true);
                    // The whole result becomes one UTF-8 line followed by a newline, overwriting
                    // any existing file at that path.
                    System.IO.File.WriteAllLines(arguments[0], new[] { exportResult }, Encoding.UTF8);
                }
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
            // Shown only outside the context menu, the mirror of the context menu command, so both
            // never appear in the same place.
            return !bContextMenu;
        }

        /// <summary>
        /// The method will be called by the ElreVia-Environment before the
        /// command list is switched, the plugin will be unloaded or 
        /// cleanup routines will be called. The command should remove
        /// the command from the internal observing list.<br/>
        /// <br/>
        /// Note: The RemovedFromUI method does <b>not</b> mean that the
        /// plugin is currently exited the system!
        /// </summary>
        /// <seealso cref="_3S.ElreVia.Core.Commands.ICommand.RemovedFromUI();"/>
        public void RemovedFromUI()
        {
        }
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
