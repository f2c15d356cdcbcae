// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class GatewayDriverItem
    {
        public GatewayDriverItem(IGatewayDriver gwDriver)
        {
        }
        public IGatewayParams Params { get; set; }

        public PELTELOR.ElreVia.Core.Online.IDriver Driver { get; set; }
    }
}
