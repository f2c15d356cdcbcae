// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CmpRouterInstance
    {
        public System.Collections.Generic.IList<PELTELOR.ElreVia.Core.IBlockDriverReference> SubnetInterfaces { get; set; }

        public int NumSubnets { get; set; }

        public PELTELOR.ElreVia.Core.IBlockDriverReference MainNet { get; set; }

        public int InstanceNr { get; set; }
    }
}
