// Not yet written: the skeleton of this class of the part, declared from what its callers use (see README, 020).
using System;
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
    public class GatewayForm
    {
        public static Guid GUID_DRIVER_TCP { get; set; }

        public GatewayForm()
        {
        }
        public IGatewayDriverItem GatewayDriverItem { get; set; }

        public string GatewayName { get; set; }

        public NetworkNode GatewayNetworkNode { get; set; }

        public DialogResult ShowDialog(object frameForm)
        {
            throw new NotImplementedException();
        }

        public void Initialize(AbstractTreeTableModel networkModel, GatewayNetworkNode arg1)
        {
            throw new NotImplementedException();
        }
    }
}
