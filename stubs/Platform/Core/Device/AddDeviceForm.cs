// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public class AddDeviceForm
    {
        public AddDeviceForm(System.Windows.Forms.UserControl arg0)
        {
        }
        public ushort PortNumber { get; set; }

        public System.Net.IPAddress IpAddress { get; set; }

        public PELTELOR.ElreVia.Core.Device.DeviceTrackingMode TrackingMode { get; set; }

        public string SystemAddress { get; set; }

        public string DeviceName { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(object arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel networkModel, PELTELOR.ElreVia.Core.NetworkNode selectedNetworkNode)
        {
            throw new System.NotImplementedException();
        }
    }
}
