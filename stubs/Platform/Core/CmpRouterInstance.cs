// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class CmpRouterInstance
    {
        public IList<IBlockDriverReference> SubnetInterfaces { get; set; }

        public int NumSubnets { get; set; }

        public IBlockDriverReference MainNet { get; set; }

        public int InstanceNr { get; set; }
    }
}
