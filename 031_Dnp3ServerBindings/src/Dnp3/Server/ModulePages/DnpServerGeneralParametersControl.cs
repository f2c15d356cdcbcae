/*
 * Shows two parameters of a DNP3 server binding, the connection mode and the TCP port, and passes
 * their loading, saving and selection to one FormParameterLoader. The constructor registers
 * Dnp3ServerBinding with a DeviceAdapter, builds the loader on the editor frame's editor, and then
 * binds each control by its parameter name to a new label-and-control row. Reload, Save and the
 * position methods only forward to that loader. A change of the connection mode turns the port box
 * on or off.
 */
namespace Dnp3.Server.ModulePages
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;
    using CodeBase.DeviceBinding;
    using CodeBaseUI.Loader;
    using Dnp3.Server.Bindings;
    using PELTELOR.ElreVia.DeviceEditor;

    /// <summary>
    /// The general parameters of a DNP3 server: its connection mode and TCP port, bound to the
    /// Dnp3ServerBinding. The port can be edited only in the IP mode.
    /// </summary>
    public class DnpServerGeneralParametersControl : UserControl
    {
        /// <summary>
        /// Built once in the constructor. Every public method forwards to it, so it must exist
        /// before any of them is called.
        /// </summary>
        private readonly FormParameterLoader _loader;

        private readonly TableLayoutPanel _layout = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Top, AutoSize = true };

        private readonly ComboBox connectionModeCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        private readonly UtilityUI.Controls.NumericUpDownExtended tcpPortNud = new UtilityUI.Controls.NumericUpDownExtended();

        public DnpServerGeneralParametersControl(IDeviceEditorFrame deviceEditorFrame)
        {
            this.Controls.Add(this._layout);
            // The handler is attached before the loader binds the combo, so any value the loader
            // sets from here on also updates the port box.
            this.connectionModeCombo.SelectedValueChanged += this.OnSelectedValueChanged;

            var deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(typeof(Dnp3ServerBinding));
            this._loader = new FormParameterLoader(deviceAdapter, deviceEditorFrame.Editor, null);

            // AddRow adds a label and the control as the next row of the layout and returns the
            // label, which the loader then gets for this parameter.
            this._loader.LoadControl("ConnectionMode", this.connectionModeCombo, this.AddRow(this.connectionModeCombo));
            this._loader.LoadControl("TcpPort", this.tcpPortNud, this.AddRow(this.tcpPortNud));
        }

        public void Reload()
        {
            this._loader.Reload();
        }

        public void Save()
        {
            this._loader.Save(false, false);
        }

        /// <summary>
        /// Only the position is checked; the length is ignored, as it is in SelectPosition.
        /// </summary>
        public bool CanSelectPosition(long position, int length)
        {
            return this._loader.CanSelect(position);
        }

        public void SelectPosition(long position, int length)
        {
            this._loader.Select(position);
        }

        /// <summary>
        /// The layout has two columns, so adding the label and then the control fills exactly one
        /// row; each call adds the row below the previous one.
        /// </summary>
        private Label AddRow(Control control)
        {
            var label = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
            this._layout.Controls.Add(label);
            this._layout.Controls.Add(control);
            return label;
        }

        private void OnSelectedValueChanged(object sender, EventArgs e)
        {
            // With no selection the port is off. Otherwise the value is converted with the
            // invariant culture and compared with Dnp3ConnectionMode.IP: only a value equal to IP
            // turns the port on, and any other mode turns it off.
            this.tcpPortNud.Enabled = this.connectionModeCombo.SelectedValue != null && Convert.ToInt32(this.connectionModeCombo.SelectedValue, CultureInfo.InvariantCulture) == (int)Dnp3ConnectionMode.IP;
        }
    }
}
