using CodeBaseUI.Loader;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using CodeBase.DeviceBinding;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Implementation of the editor page for IEC 61850 Server Advanced Settings.
    /// </summary>
    public partial class Iec61850ServerAdvancedSettingsControl : UserControl
    {
        /// <summary>
        /// Object that loaded bind controls.
        /// </summary>
        private FormParameterLoader _loader;

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec61850ServerAdvancedSettingsControl"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">The <see cref="IDeviceEditorFrame"/> to be consider.</param>
        public Iec61850ServerAdvancedSettingsControl(IDeviceEditorFrame deviceEditorFrame)
        {
            // InitializeComponent must run first, because the error provider, numeric box and
            // label used below are created there.
            this.InitializeComponent();

            var deviceAdapter = new DeviceAdapter(typeof(Hadron.Bindings.Iec61850ServerAdvancedSettingsBinding));
            // The loader reports errors through this control's errorProvider.
            _loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, this.errorProvider, null, false, false);

            // Binds the parameter named "TimeoutInactivity" to the numeric box and its label. The
            // name is matched as a plain string.
            _loader.LoadControl(
                "TimeoutInactivity", 
                this.timeoutInactivityNud, 
                this.timeoutInactivityLabel);
        }

        #region Methods

        /// <summary>
        /// Reloads all control data.
        /// </summary>
        public void Reload()
        {
            _loader.Reload();
        }

        /// <summary>
        /// Saves all control data.
        /// </summary>
        public void Save()
        {
            _loader.Save(false, false);
        }

        #endregion
    }
}
