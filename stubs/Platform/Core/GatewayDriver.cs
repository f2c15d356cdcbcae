// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GatewayDriver
    {
        public GatewayDriver(uint hDriver, object pGuid, string pstName, PELTELOR.ElreVia.Core.Online.PARAMDEFLIST pParams, int nMinPingInterval)
        {
        }
        public uint Id { get; set; }

        public object DriverGuid { get; set; }

        public int ConnectionTimeoutSeconds { get; set; }

        public void BuildParamsList(PELTELOR.ElreVia.Core.Online.IGatewayParams driverParams, ref object paramlist)
        {
            throw new System.NotImplementedException();
        }
    }
}
