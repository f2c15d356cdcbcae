/*
 * Builds a two-column form of the link layer parameters in code. Each parameter gets an empty
 * label and an editor control, added as one row, and a form parameter loader binds both to the
 * property of the same name on the settings binding. Reload, Save and position selection are
 * passed straight to that loader.
 */
using System;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBaseUI.Loader;
using Iec104.Client.Bindings;
using PELTELOR.ElreVia.DeviceEditor;

namespace Iec104.Client.ModulePages
{
    /// <summary>
    /// The link layer parameters of a controlled station (address, port, timeouts T1 to T3, k and
    /// w), each bound to its property of the ControlledStationSettingsBinding.
    /// </summary>
    public class ControlledStationDataLinkLayerControl : UserControl
    {
        private readonly FormParameterLoader _loader;

        private readonly TableLayoutPanel _layout = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoScroll = true };

        private readonly ErrorProvider _errorProvider = new ErrorProvider();

        public ControlledStationDataLinkLayerControl(IDeviceEditorFrame deviceEditorFrame)
        {
            this.Controls.Add(this._layout);

            var deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(typeof(ControlledStationSettingsBinding));
            // The loader must exist before the AddParameter calls below, which register each
            // control with it.
            this._loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, this._errorProvider, null, false, false);

            this.AddParameter("IPAddress", new iptb.IPTextBox());
            this.AddParameter("PortNumber", new UtilityUI.Controls.NumericUpDownExtended());
            this.AddParameter("TimeOutT1", new UtilityUI.Controls.NumericUpDownExtended());
            this.AddParameter("TimeOutT2", new UtilityUI.Controls.NumericUpDownExtended());
            this.AddParameter("TimeOutT3", new UtilityUI.Controls.NumericUpDownExtended());
            this.AddParameter("ParameterK", new UtilityUI.Controls.NumericUpDownExtended());
            this.AddParameter("ParameterW", new UtilityUI.Controls.NumericUpDownExtended());
        }

        public void Reload()
        {
            this._loader.Reload();
        }

        public void Save()
        {
            this._loader.Save(false, false);
        }

        public bool CanSelectPosition(long position, int length)
        {
            // Only the position decides; the length is ignored.
            return this._loader.CanSelect(position);
        }

        public void SelectPosition(long position, int length)
        {
            this._loader.Select(position);
        }

        private void AddParameter(string propertyName, Control control)
        {
            var label = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
            // The control takes the property name, matching the name the loader is given.
            control.Name = propertyName;
            // With two columns the label fills the left cell and the control the right cell of a
            // new row, so the order of these two adds matters.
            this._layout.Controls.Add(label);
            this._layout.Controls.Add(control);
            this._loader.LoadControl(propertyName, control, label);
        }
    }
}
