// Not yet written: the skeleton of this class of the part, declared from what its callers use (see README, 020).
using System;
using System.Collections.Generic;
using System.Net;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.OnlineUI.GatewayTree;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class GatewayController
    {
        public static IOnlineDevice5 GetOnlineGateway(IGateway gateway, IPAddress ipaddress, ushort usConfigPort)
        {
            throw new NotImplementedException();
        }

        public GatewayController()
        {
        }
        public bool IsInitialized { get; set; }

        public IGatewayConfigInterface OnlineRouter { get; set; }

        public List<CmpRouterInstance> OnlineRouterInstances { get; set; }

        public int OnlineNumShmDrivers { get; set; }

        public void Initialize(GatewayNetworkNode gatewayNetworkNode)
        {
            throw new NotImplementedException();
        }

        public void Save()
        {
            throw new NotImplementedException();
        }

        public bool CheckErrors(out string message)
        {
            throw new NotImplementedException();
        }

        public void RemoveConfigNode(ITreeTableNode selectedNode)
        {
            throw new NotImplementedException();
        }

        public void RemoveSubnet(CmpRouterInstance inst, object arg1)
        {
            throw new NotImplementedException();
        }

        public void DeleteDriver(ICmpBlkDrv subNetDriver)
        {
            throw new NotImplementedException();
        }

        public IGatewayConfigInterface FindConfigInterface(GatewayConfigInterfaceType interfaceType, Guid associatedDriverGuid)
        {
            throw new NotImplementedException();
        }

        public void DeleteRouterInstance(CmpRouterInstance inst)
        {
            throw new NotImplementedException();
        }

        public void RemoveMainNetDriverRef(CmpRouterInstance inst)
        {
            throw new NotImplementedException();
        }

        public bool Load(IOnlineDevice5 gwOnline)
        {
            throw new NotImplementedException();
        }

        public void AddSubnet(CmpRouterInstance inst, IBlockDriverReference drvRef)
        {
            throw new NotImplementedException();
        }

        public IBlockDriverReference CreateDriverRef(ICmpBlkDrv subNetDriver)
        {
            throw new NotImplementedException();
        }

        public ICmpBlkDrv CreateDriver(GatewayConfigInterfaceType interfaceType)
        {
            throw new NotImplementedException();
        }

        public CmpRouterInstance CreateRouterInstance()
        {
            throw new NotImplementedException();
        }
    }
}
