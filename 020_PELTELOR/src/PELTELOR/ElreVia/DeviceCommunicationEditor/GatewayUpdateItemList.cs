// Not yet written: the skeleton of this class of the part, declared from what its callers use (see README, 020).
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.OnlineUI.GatewayTree;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class GatewayUpdateItemList
    {
        public GatewayUpdateItemList()
        {
        }
        public void Remove(GatewayNetworkNode arg0)
        {
            throw new NotImplementedException();
        }
    }
}
