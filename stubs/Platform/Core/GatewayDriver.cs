// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class GatewayDriver
    {
        public GatewayDriver(uint hDriver, object pGuid, string pstName, PARAMDEFLIST pParams, int nMinPingInterval)
        {
        }
        public uint Id { get; set; }

        public object DriverGuid { get; set; }

        public int ConnectionTimeoutSeconds { get; set; }

        public void BuildParamsList(IGatewayParams driverParams, ref object paramlist)
        {
            throw new NotImplementedException();
        }
    }
}
