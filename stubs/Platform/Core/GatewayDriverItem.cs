// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GatewayDriverItem
    {
        public GatewayDriverItem(PELTELOR.ElreVia.Core.Online.IGatewayDriver gwDriver)
        {
        }
        public PELTELOR.ElreVia.Core.Online.IGatewayParams Params { get; set; }

        public PELTELOR.ElreVia.Core.Online.IDriver Driver { get; set; }
    }
}
