// Stand-in for the platform (declared from what its callers use).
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
