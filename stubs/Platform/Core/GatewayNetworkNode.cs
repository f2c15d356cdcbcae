// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GatewayNetworkNode : PELTELOR.ElreVia.Core.NetworkNode
    {
        public GatewayNetworkNode(PELTELOR.ElreVia.Core.Online.IGateway gateway)
        {
        }
        public PELTELOR.ElreVia.Core.Online.IGateway Gateway { get; set; }

        public string Name { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IParent Parent { get; set; }

        public bool NetworkScanInProgress { get; set; }

        public PELTELOR.ElreVia.Core.NodeResolverInfo ResolverInfo { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.NetworkNode> Children { get; set; }

        public PELTELOR.ElreVia.Core.NetworkNode FindClosestAncestor(object address)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.NetworkNode FindDevice(PELTELOR.ElreVia.Core.Online.IDeviceAddress parentAddress)
        {
            throw new System.NotImplementedException();
        }

        public System.IAsyncResult BeginUpdateOnlineState(System.AsyncCallback arg0, PELTELOR.ElreVia.Core.GatewayNetworkNode gwNode)
        {
            throw new System.NotImplementedException();
        }

        public void ClearChildren()
        {
            throw new System.NotImplementedException();
        }

        public void EndResolveAddr(System.IAsyncResult asyncRes)
        {
            throw new System.NotImplementedException();
        }

        public void EndResolveBlkDrvAddr(System.IAsyncResult asyncRes)
        {
            throw new System.NotImplementedException();
        }

        public void EndNetworkScan(System.IAsyncResult asyncRes)
        {
            throw new System.NotImplementedException();
        }

        public System.IAsyncResult BeginNetworkScan(PELTELOR.ElreVia.Core.Device.DeviceCallbackHandler arg0, System.AsyncCallback arg1, PELTELOR.ElreVia.Core.GatewayNetworkNode gwNode)
        {
            throw new System.NotImplementedException();
        }

        public void BeginResolveAddress(byte n, byte[] b, PELTELOR.ElreVia.Core.Device.DeviceCallbackHandler arg2, System.AsyncCallback arg3, PELTELOR.ElreVia.Core.GatewayNetworkNode gwNode)
        {
            throw new System.NotImplementedException();
        }

        public void BeginResolveBlkDrvAddr(PELTELOR.ElreVia.Core.Online.BlockDriverType tCP, int arg1, byte tCP_ADDRESS_BIT_LENGTH, byte[] arg3, PELTELOR.ElreVia.Core.Device.DeviceCallbackHandler arg4, System.AsyncCallback arg5, PELTELOR.ElreVia.Core.GatewayNetworkNode gwNode)
        {
            throw new System.NotImplementedException();
        }
    }
}
