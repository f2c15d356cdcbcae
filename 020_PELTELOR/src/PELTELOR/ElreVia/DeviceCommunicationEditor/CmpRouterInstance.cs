// Not yet written: the skeleton of this class of the part, declared from what its callers use (see README, 020).
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.OnlineUI.GatewayTree;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class CmpRouterInstance
    {
        public IList<IBlockDriverReference> SubnetInterfaces { get; set; }

        public int NumSubnets { get; set; }

        public IBlockDriverReference MainNet { get; set; }

        public int InstanceNr { get; set; }
    }
}
