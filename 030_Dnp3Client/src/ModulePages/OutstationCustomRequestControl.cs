/*
 * Edits outstation custom-request rows in a device data grid and offers a button that generates
 * diagnostic variables for them. The constructor wires everything to the editor frame. It sets the
 * grid up over a device adapter holding the custom-request binding type, reads a default
 * diagnostic type name from that binding's custom tag and builds the variable generator with it.
 * It then registers the grid with both the online-mode manager and the user-status manager.
 * Afterwards Reload, Save, selection and standard commands are all delegated to the grid.
 */
using System;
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
    public partial class OutstationCustomRequestControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Holds the grid's online handler; its control list is what OnlineModeExcludeList exposes,
        /// and UpdateOnlineMode switches the same handler.
        /// </summary>
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();

        private readonly ControlUserStatusManager _controlUserStatusMgr;

        private IDeviceEditorFrame _deviceEditorFrame;
        /// <summary>
        /// Built once with the type name read in the constructor and reused on every button click.
        /// </summary>
        private VariableGenerator _variableGenerator;

        public OutstationCustomRequestControl(IDeviceEditorFrame deviceEditorFrame)
        {
            InitializeComponent();

            _deviceEditorFrame = deviceEditorFrame;

            var bindType = typeof(OutstationCustomRequestBinding);

            var deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(bindType);

            // The binding type is registered on the adapter first, so the grid is set up against
            // an adapter that already knows it.
            customRequestGrid.Setup(deviceAdapter,
                                    deviceEditorFrame.Editor.ProjectHandle,
                                    deviceEditorFrame.Editor.ObjectGuid,
                                    false, true, true);

            // The tag value is read only once, here. It is shown in the read-only text box and
            // also given to the generator, so both keep the same type name until the control is
            // rebuilt.
            var defaultTypeName = deviceAdapter.GetCustomTag(bindType, deviceEditorFrame.GetDeviceObject(false),
                                                             "ReqDiagnosticVarType");

            txtDiagVarType.Text = defaultTypeName;

            _variableGenerator = new VariableGenerator(_deviceEditorFrame.Editor, 
                                                       "ReqDiagnostics", 
                                                       "REQDG", 
                                                       defaultTypeName);

            _onlineControlsMgr.AddHandler(new OnlineDeviceDataGridHandler(customRequestGrid));

            // Keyed by the device object's GUID and this control's full type name, so saved user
            // status is kept apart per device object and per control class.
            _controlUserStatusMgr = new ControlUserStatusManager(deviceEditorFrame.Editor.ObjectGuid,
                                                                 this.GetType().FullName);

            _controlUserStatusMgr.AddHandler(new DeviceDataGridUserStatusHandler(customRequestGrid));
        }

        public System.Collections.Generic.IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            get { return _onlineControlsMgr.Controls; }
        }

        public void UpdateOnlineMode(bool isOnline)
        {
            _onlineControlsMgr.UpdateOnlineMode(isOnline);
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings",
            Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}::/Custom_Requests.htm",
                "Veltebex.Hadron.Dnp3.Client.chm");
        }

        public void Reload()
        {
            customRequestGrid.Reload();
            // Runs after the grid has reloaded, so the restore acts on the reloaded content rather
            // than on the rows it replaced.
            _controlUserStatusMgr.RestoreAll();
        }

        public void Save()
        {
            customRequestGrid.Save();
        }
        
        public bool CanSelectPosition(long position, int length)
        {
            return customRequestGrid.CanSelectPosition(position, length);
        }

        public void SelectPosition(long position, int length)
        {
            customRequestGrid.SelectPosition(position, length);
        }
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames",
            Justification = "The parameter name is correct.")]
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Command availability and execution are left entirely to the grid.
            return customRequestGrid.CanExecuteStandardCommand(commandGuid);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames",
            Justification = "The parameter name is correct.")]
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            customRequestGrid.ExecuteStandardCommand(commandGuid);
        }

        private void OnGenerateDiagnosticVariablesClick(object sender, EventArgs e)
        {
            // The editor is saved first so pending grid edits are persisted before generation, and
            // reloaded afterwards so the pages show what generation produced; reordering these
            // steps would let the generator or the display work from stale data.
            _deviceEditorFrame.Editor.Save(true);
            // Uses the custom-request binding type and its "DiagnosticVariable" member, together
            // with the settings given to the generator in the constructor.
            _variableGenerator.GenerateVariables(typeof(OutstationCustomRequestBinding), "DiagnosticVariable");
            _deviceEditorFrame.Editor.Reload();
        }
    }
}
