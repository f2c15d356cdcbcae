// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.OnlineUI.GatewayTree;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class GatewayNetworkNode : NetworkNode
    {
        public GatewayNetworkNode(IGateway gateway)
        {
        }
        public IGateway Gateway { get; set; }

        public string Name { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IParent Parent { get; set; }

        public bool NetworkScanInProgress { get; set; }

        public NodeResolverInfo ResolverInfo { get; set; }

        public IEnumerable<NetworkNode> Children { get; set; }

        public NetworkNode FindClosestAncestor(object address)
        {
            throw new NotImplementedException();
        }

        public NetworkNode FindDevice(IDeviceAddress parentAddress)
        {
            throw new NotImplementedException();
        }

        public IAsyncResult BeginUpdateOnlineState(AsyncCallback arg0, GatewayNetworkNode gwNode)
        {
            throw new NotImplementedException();
        }

        public void ClearChildren()
        {
            throw new NotImplementedException();
        }

        public void EndResolveAddr(IAsyncResult asyncRes)
        {
            throw new NotImplementedException();
        }

        public void EndResolveBlkDrvAddr(IAsyncResult asyncRes)
        {
            throw new NotImplementedException();
        }

        public void EndNetworkScan(IAsyncResult asyncRes)
        {
            throw new NotImplementedException();
        }

        public IAsyncResult BeginNetworkScan(DeviceCallbackHandler arg0, AsyncCallback arg1, GatewayNetworkNode gwNode)
        {
            throw new NotImplementedException();
        }

        public void BeginResolveAddress(byte n, byte[] b, DeviceCallbackHandler arg2, AsyncCallback arg3, GatewayNetworkNode gwNode)
        {
            throw new NotImplementedException();
        }

        public void BeginResolveBlkDrvAddr(BlockDriverType tCP, int arg1, byte tCP_ADDRESS_BIT_LENGTH, byte[] arg3, DeviceCallbackHandler arg4, AsyncCallback arg5, GatewayNetworkNode gwNode)
        {
            throw new NotImplementedException();
        }
    }
}
