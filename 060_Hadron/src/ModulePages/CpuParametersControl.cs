/*
 * Hosts the CPU and project parameter page inside a device editor frame. The constructor binds the
 * watchdog-restart and hot-swap combo boxes to named parameters through a FormParameterLoader, and
 * that loader serves Reload, Save and position selection. The two checkboxes bypass the loader.
 * Their values are read straight from device data elements on Reload and written back as soon as
 * the user toggles them. Each checkbox reload detaches its CheckedChanged handler while setting
 * Checked, so loading a value never triggers a save.
 */
using CodeBase;
using CodeBase.DeviceBinding;
using CodeBase.Objects;
using Evsatro.Devices.Configurations.Helpers;
using CodeBaseUI.Loader;
using Hadron.Bindings;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.UserManagement;

namespace Hadron.ModulePages
{
    public partial class CpuParametersControl : UserControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Owns the bindings for the two combo boxes and their labels; Reload, Save,
        /// CanSelectPosition and SelectPosition all delegate to it.
        /// </summary>
        FormParameterLoader _loader;
        /// <summary>
        /// Used to reach the editor, the device object and the owner for the memory card dialog.
        /// </summary>
        IDeviceEditorFrame _deviceEditorFrame;

        public CpuParametersControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // Must run first, because errorProvider and the combo boxes used below are created in
            // InitializeComponent.
            InitializeComponent();
            _deviceEditorFrame = deviceEditorFrame;

            var deviceAdapter = new DeviceAdapter();
            // The adapter is given only the CpuBinding type.
            deviceAdapter.AddDeviceBindType(new Type[] { typeof(CpuBinding) });

            // Passing errorProvider lets the loader show problems beside the bound controls.
            _loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, errorProvider, 0, false, false);
            // Each LoadControl pairs a parameter name with its combo box and the label beside it.
            _loader.LoadControl("StartAppAfterWatchdog", cboStartAppAfterWatchdog, lblStartAppAfterWatchdog);
            _loader.LoadControl("HotSwap", cboHotSwap, lblHotSwap);
        }

        public string GetOnlineHelpKeyword()
        {
            // No keyword is supplied; only the URL below identifies the help topic.
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "The return type must be string to match interface implementation.")]
        public string GetOnlineHelpUrl()
        {
            string helpFile = "Veltebex.Hadron.chm";
            // This yields "Veltebex.Hadron.chm::/General_Parameters.htm", a topic inside the
            // compiled help file.
            return String.Format(CultureInfo.InvariantCulture, "{0}::/General_Parameters.htm", helpFile);
        }

        public void Reload()
        {
            // The loader refreshes only the combo boxes, so the two checkboxes are read separately
            // afterwards.
            _loader.Reload();
            ReloadMessagePerTask();
            ReloadEnableRetainPersistentInFB();
        }

        public void Save()
        {
            // Persists only the loader-bound values; the checkboxes are saved when they change.
            _loader.Save(false, false);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public bool CanSelectPosition(long position, int length)
        {
            // Length is ignored; only the position reaches the loader.
            return _loader.CanSelect(position);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
        public void SelectPosition(long position, int length)
        {
            _loader.Select(position);
        }

        private IMetaObjectStub GetPelritoBusStub()
        {
            var editor = _deviceEditorFrame.Editor;
            // Looks up the parent of the object being edited; both message-per-task methods read
            // their data element through this stub.
            return SystemInstances.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, editor.GetObjectToRead().ParentObjectGuid);
        }

        private bool IsPelritoBusConnector(IConnector connector)
        {
            // Predicate for GetDataElement: a connector matches only when both the module type and
            // the interface string are equal.
            return connector.ModuleType == 40064 && connector.Interface == "Pelrito.MII";
        }

        private void BtnMemoryCard_Click(object sender, EventArgs e)
        {
            // Hooked up in the designer; the parent form owns the modal dialog.
            CpuParametersMemoryCardForm.ShowDialog(ParentForm, _deviceEditorFrame);
        }

        private void ReloadMessagePerTask()
        {
            try
            {
                // Without unhooking, setting Checked below would fire OnMessagePerTaskValueChanged
                // and write the value just read back to the device.
                cbMessagePerTask.CheckedChanged -= OnMessagePerTaskValueChanged;
                var deviceEditor = new DeviceEditor(GetPelritoBusStub());
                // The reload passes false as the last argument, while SaveMessagePerTask passes
                // true.
                var dataElement = deviceEditor.GetDataElement(IsPelritoBusConnector, 0x30025200, null, false);
                if (dataElement != null)
                {
                    var converter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                    cbMessagePerTask.Checked = converter.GetBoolean(dataElement.Value);
                    cbMessagePerTask.Enabled = true;
                }
                else
                {
                    // When no element is found, the checkbox is disabled but keeps whatever
                    // Checked state it already had.
                    cbMessagePerTask.Enabled = false;
                }
            }
            finally
            {
                // The finally block re-attaches the handler even if the lookup throws. This is
                // also the only place the handler is attached, so toggling does nothing before the
                // first Reload.
                cbMessagePerTask.CheckedChanged += OnMessagePerTaskValueChanged;
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private void SaveMessagePerTask()
        {
            try
            {
                var deviceEditor = new DeviceEditor(GetPelritoBusStub());
                var dataElement = deviceEditor.GetDataElement(IsPelritoBusConnector, 0x30025200, null, true);
                if (dataElement != null)
                {
                    // Stores "True" or "False" as text.
                    dataElement.Value = cbMessagePerTask.Checked ? true.ToString() : false.ToString();
                    deviceEditor.Save(true);
                }
            }
            catch (PermissionNotGrantedException)
            {
                // If the write is refused, the stored value is read back so the checkbox stops
                // showing the rejected state. The reload unhooks the handler, so this cannot loop.
                ReloadMessagePerTask();
            }
        }

        private void OnMessagePerTaskValueChanged(object sender, EventArgs e)
        {
            SaveMessagePerTask();
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "TODO: Fix and remove this when possible.")]
        private void ReloadEnableRetainPersistentInFB()
        {
            try
            {
                // Same unhook-and-rehook pattern as ReloadMessagePerTask, applied to the FB init
                // checkbox.
                cbGenerateFbInit.CheckedChanged -= OnEnableRetainPersistentInFBChanged;
                var converter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                // Reads through the master tool connector of the device object fetched with false;
                // the save path fetches it with true.
                var dataElement = DeviceEditorWrapper.GetDataElement(ParameterHelper.GetMasterToolConnector(_deviceEditorFrame.GetDeviceObject(false)), 0x8500000F, null);
                if (dataElement != null)
                {
                    cbGenerateFbInit.Checked = converter.GetBoolean(dataElement.Value);
                    cbGenerateFbInit.Enabled = true;
                }
                else
                {
                    cbGenerateFbInit.Enabled = false;
                }
            }
            finally
            {
                cbGenerateFbInit.CheckedChanged += OnEnableRetainPersistentInFBChanged;
            }
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "TODO: Fix and remove this when possible.")]
        private void SaveEnableRetainPersistentInFB()
        {
            bool success = true;
            try
            {
                var connector = ParameterHelper.GetMasterToolConnector(_deviceEditorFrame.GetDeviceObject(true));
                var dataElement = ParameterHelper.GetConnectorParameter(0x8500000F, connector);
                if (dataElement != null)
                {
                    if (cbGenerateFbInit.Checked)
                    {
                        // Check if FB is already imported
                        IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
                        // With no primary project, nothing is imported or removed, but the
                        // parameter value below is still written.
                        if (primaryProject != null)
                        {
                            var fbs = SystemInstances.ObjectMgr.GetAllObjects(primaryProject.Handle, "FB_Execute_All_VFinit");
                            var gvls = SystemInstances.ObjectMgr.GetAllObjects(primaryProject.Handle, "GvlVFInit");

                            // Imports only when neither object exists. For example, no FB and no
                            // GVL leads to an import, while an existing FB with no GVL imports
                            // nothing.
                            if ((!(fbs.Length > 0 && (fbs[0] != Guid.Empty))
                                && !(gvls.Length > 0 && (gvls[0] != Guid.Empty))))
                            {
                                CommonCode.ImportAndPrepareVFInitFB(primaryProject);
                            }
                        }
                    }
                    else
                    {
                        // Check if FB is imported to get rid of it.
                        IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
                        if (primaryProject != null)
                        {
                            // Each of the two objects is removed on its own when found, and only
                            // the first match for each name is removed.
                            var fbs = SystemInstances.ObjectMgr.GetAllObjects(primaryProject.Handle, "FB_Execute_All_VFinit");
                            if (fbs.Length > 0 && fbs[0] != Guid.Empty)
                                SystemInstances.ObjectMgr.RemoveObject(primaryProject.Handle, fbs[0]);

                            var gvls = SystemInstances.ObjectMgr.GetAllObjects(primaryProject.Handle, "GvlVFInit");
                            if (gvls.Length > 0 && gvls[0] != Guid.Empty)
                                SystemInstances.ObjectMgr.RemoveObject(primaryProject.Handle, gvls[0]);
                        }
                    }

                    // Invariant culture gives "True" or "False" whatever the user's locale.
                    dataElement.Value = cbGenerateFbInit.Checked.ToString(CultureInfo.InvariantCulture);
                    success = false;
                }
            }
            catch (PermissionNotGrantedException)
            {
            }

            if (success
               )
            {
                // Re-reads the element and resets the checkbox while its handler is detached.
                ReloadEnableRetainPersistentInFB();
            }
        }

        /// <summary>
        /// Attached only by ReloadEnableRetainPersistentInFB, not by the designer.
        /// </summary>
        private void OnEnableRetainPersistentInFBChanged(object sender, EventArgs e)
        {
            SaveEnableRetainPersistentInFB();
        }
    }
}
