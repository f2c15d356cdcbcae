using System;
using System.Net;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// The dialog that adds a device to a gateway of the network tree: by name, by address
    /// (system path) or by IP address and port. The page reads the fields after OK.
    /// </summary>
    public class AddDeviceForm : Form
    {
        readonly ComboBox _cbMode = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly TextBox _tbValue = new TextBox { Dock = DockStyle.Top };
        readonly TextBox _tbPort = new TextBox { Dock = DockStyle.Top, Text = "11740" };

        public AddDeviceForm(UserControl page)
        {
            foreach (DeviceTrackingMode mode in new[] { DeviceTrackingMode.Name, DeviceTrackingMode.SystemPath, DeviceTrackingMode.TcpIP })
                _cbMode.Items.Add(mode);
            _cbMode.SelectedIndex = 0;
            OkCancelDialog.Layout(this, "Add Device", 130, _tbPort, _tbValue, _cbMode);
        }

        /// <summary>How the device is found: by name, by address or by IP address.</summary>
        public DeviceTrackingMode TrackingMode
        {
            get { return (DeviceTrackingMode)_cbMode.SelectedItem; }
            set
            {
                if (!_cbMode.Items.Contains(value))
                    _cbMode.Items.Add(value);
                _cbMode.SelectedItem = value;
            }
        }

        /// <summary>The device's name (mode Name).</summary>
        public string DeviceName
        {
            get { return TrackingMode == DeviceTrackingMode.Name ? _tbValue.Text : string.Empty; }
            set { TrackingMode = DeviceTrackingMode.Name; _tbValue.Text = value; }
        }

        /// <summary>The device's address, e.g. "0000.0001" (mode SystemPath).</summary>
        public string SystemAddress
        {
            get { return TrackingMode == DeviceTrackingMode.SystemPath ? _tbValue.Text : string.Empty; }
            set { TrackingMode = DeviceTrackingMode.SystemPath; _tbValue.Text = value; }
        }

        /// <summary>The device's IP address (mode TcpIP); null when none is given.</summary>
        public IPAddress IpAddress
        {
            get { IPAddress address; return IPAddress.TryParse(_tbValue.Text, out address) ? address : null; }
            set { TrackingMode = DeviceTrackingMode.TcpIP; _tbValue.Text = value == null ? string.Empty : value.ToString(); }
        }

        /// <summary>The device's port (mode TcpIP).</summary>
        public ushort PortNumber
        {
            get { ushort port; return ushort.TryParse(_tbPort.Text, out port) ? port : (ushort)0; }
            set { _tbPort.Text = value.ToString(); }
        }

        public DialogResult ShowDialog(object owner)
        {
            IWin32Window window = owner as IWin32Window;
            return window != null ? base.ShowDialog(window) : base.ShowDialog();
        }

        /// <summary>The model and the node selected (a gateway or one of its devices).</summary>
        public void Initialize(AbstractTreeTableModel networkModel, NetworkNode selectedNetworkNode)
        {
            DeviceNetworkNode device = selectedNetworkNode as DeviceNetworkNode;
            if (device != null && device.DeviceAddress != null)
                SystemAddress = device.DeviceAddress.ToString();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel || DialogResult != DialogResult.OK)
                return;
            // Nothing given, or a TCP/IP address that is none: the dialog stays open.
            if (_tbValue.Text.Trim().Length == 0 || (TrackingMode == DeviceTrackingMode.TcpIP && IpAddress == null))
                e.Cancel = true;
        }
    }
}
