using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>A router instance of a gateway's configuration: its main net, its subnets and its number.</summary>
    public class CmpRouterInstance
    {
        public CmpRouterInstance()
        {
            SubnetInterfaces = new List<IBlockDriverReference>();
        }

        /// <summary>The subnets (block driver references) behind the main net.</summary>
        public IList<IBlockDriverReference> SubnetInterfaces { get; set; }

        /// <summary>The number of subnets.</summary>
        public int NumSubnets
        {
            get { return SubnetInterfaces == null ? 0 : SubnetInterfaces.Count; }
        }

        /// <summary>The main net's block driver.</summary>
        public IBlockDriverReference MainNet { get; set; }

        /// <summary>The instance's number (its row in the configuration tree).</summary>
        public int InstanceNr { get; set; }
    }
}
