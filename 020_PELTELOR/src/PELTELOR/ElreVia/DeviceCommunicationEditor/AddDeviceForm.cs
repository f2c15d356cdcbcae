// Not yet written: the skeleton of this class of the part, declared from what its callers use (see README, 020).
using System;
using System.Net;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.OnlineUI.GatewayTree;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class AddDeviceForm
    {
        public AddDeviceForm(UserControl arg0)
        {
        }
        public ushort PortNumber { get; set; }

        public IPAddress IpAddress { get; set; }

        public DeviceTrackingMode TrackingMode { get; set; }

        public string SystemAddress { get; set; }

        public string DeviceName { get; set; }

        public DialogResult ShowDialog(object arg0)
        {
            throw new NotImplementedException();
        }

        public void Initialize(AbstractTreeTableModel networkModel, NetworkNode selectedNetworkNode)
        {
            throw new NotImplementedException();
        }
    }
}
