/*
 * Edits outstation mapping rows in a device data grid and generates quality variables from them on
 * request. The constructor sets the grid up over a device adapter that knows the mapping binding
 * type and builds a variable generator with a fixed quality data type. It then registers the grid
 * with the online-mode and user-status managers. Reload, Save, selection, standard commands and
 * online switching are all passed on to the grid or to those managers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBase.DeviceBinding;
using CodeBase.Grid;
using CodeBase.Mappings;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.OnlineMode;
using Dnp3.Client.Bindings;

namespace Dnp3.Client.ModulePages
{
    public partial class OutstationMappingControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Holds the grid's online handler; OnlineModeExcludeList and UpdateOnlineMode both work
        /// through this one manager.
        /// </summary>
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();

        private readonly ControlUserStatusManager _controlUserStatusMgr;

        /// <summary>
        /// Kept so the button handler can save and reload the editor around variable generation.
        /// </summary>
        private IDeviceEditorFrame _deviceEditorFrame;
        private VariableGenerator _variableGenerator;

        public OutstationMappingControl(IDeviceEditorFrame deviceEditorFrame)
        {
            InitializeComponent();

            _deviceEditorFrame = deviceEditorFrame;

            var deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(typeof(OutstationMappingBinding));

            // The adapter already has the mapping binding type registered when the grid is set up
            // against it.
            mappingGrid.Setup(deviceAdapter, 
                              deviceEditorFrame.Editor.ProjectHandle, 
                              deviceEditorFrame.Editor.ObjectGuid, 
                              false, true, true);

            // Unlike the custom-request control, the data type here is a fixed value rather than
            // one read from a binding tag.
            _variableGenerator = new VariableGenerator(_deviceEditorFrame.Editor, 
                                                         "Qualities", 
                                                         "QUALITY", 
                                                         "LibDataTypes.QUALITY");

            _onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(mappingGrid));

            // The key combines the device object's GUID with this class's full name, so status
            // saved here does not mix with that of other controls or devices.
            _controlUserStatusMgr = new ControlUserStatusManager(deviceEditorFrame.Editor.ObjectGuid,
                                                                 this.GetType().FullName);

            _controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(mappingGrid));
        }

        public System.Collections.Generic.IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            get { return _onlineControlsMgr.Controls; }
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings",
            Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Mappings.htm",
                "Veltebex.Hadron.Dnp3.Client.chm");
        }

        public void Reload()
        {
            mappingGrid.Reload();
            // Status restoring follows the grid reload so it acts on the reloaded content.
            _controlUserStatusMgr.RestoreAll();
        }

        public void Save()
        {
            mappingGrid.Save();
        }

        public bool CanSelectPosition(long position, int length)
        {
            // Both position and length go to the grid, which alone decides the answer.
            return mappingGrid.CanSelectPosition(position, length);
        }

        public void SelectPosition(long position, int length)
        {
            mappingGrid.SelectPosition(position, length);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames",
            Justification = "The parameter name is correct.")]
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return mappingGrid.CanExecuteStandardCommand(commandGuid);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames",
            Justification = "The parameter name is correct.")]
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            mappingGrid.ExecuteStandardCommand(commandGuid);
        }

        public void UpdateOnlineMode(bool isOnline)
        {
            // Switches every handler registered in the constructor, which here is only the grid's.
            _onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        private void GenQualityVarOnClick(object sender, EventArgs e)
        {
            // The editor is saved first so the generator works from the persisted mapping rows,
            // then reloaded so the pages show the generated variables; skipping either step leaves
            // generation or display out of step with the data.
            _deviceEditorFrame.Editor.Save(true);
            // Unlike the custom-request control's GenerateVariables call, this generates by
            // mapping variable, using the mapping binding type and its "QualityVariable" member.
            _variableGenerator.GenerateVariablesByMappingVariable(typeof(OutstationMappingBinding), "QualityVariable");
            _deviceEditorFrame.Editor.Reload();
        }
    }
}
