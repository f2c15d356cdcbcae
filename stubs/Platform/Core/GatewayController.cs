// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GatewayController
    {
        public static PELTELOR.ElreVia.Core.Online.IOnlineDevice5 GetOnlineGateway(PELTELOR.ElreVia.Core.Online.IGateway gateway, System.Net.IPAddress ipaddress, ushort usConfigPort)
        {
            throw new System.NotImplementedException();
        }

        public GatewayController()
        {
        }
        public bool IsInitialized { get; set; }

        public PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.IGatewayConfigInterface OnlineRouter { get; set; }

        public System.Collections.Generic.IList<PELTELOR.ElreVia.Core.CmpRouterInstance> OnlineRouterInstances { get; set; }

        public int OnlineNumShmDrivers { get; set; }

        public void Initialize(PELTELOR.ElreVia.Core.GatewayNetworkNode gatewayNetworkNode)
        {
            throw new System.NotImplementedException();
        }

        public void Save()
        {
            throw new System.NotImplementedException();
        }

        public bool CheckErrors(out string message)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveConfigNode(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode selectedNode)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveSubnet(PELTELOR.ElreVia.Core.CmpRouterInstance inst, object arg1)
        {
            throw new System.NotImplementedException();
        }

        public void DeleteDriver(PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.ICmpBlkDrv subNetDriver)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.IGatewayConfigInterface FindConfigInterface(PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.GatewayConfigInterfaceType interfaceType, System.Guid associatedDriverGuid)
        {
            throw new System.NotImplementedException();
        }

        public void DeleteRouterInstance(PELTELOR.ElreVia.Core.CmpRouterInstance inst)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveMainNetDriverRef(PELTELOR.ElreVia.Core.CmpRouterInstance inst)
        {
            throw new System.NotImplementedException();
        }

        public bool Load(PELTELOR.ElreVia.Core.Online.IOnlineDevice5 gwOnline)
        {
            throw new System.NotImplementedException();
        }

        public void AddSubnet(PELTELOR.ElreVia.Core.CmpRouterInstance inst, PELTELOR.ElreVia.Core.IBlockDriverReference drvRef)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.IBlockDriverReference CreateDriverRef(PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.ICmpBlkDrv subNetDriver)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.ICmpBlkDrv CreateDriver(PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.GatewayConfigInterfaceType interfaceType)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.CmpRouterInstance CreateRouterInstance()
        {
            throw new System.NotImplementedException();
        }
    }
}
