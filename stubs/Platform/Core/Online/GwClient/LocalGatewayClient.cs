// Stand-in for the gateway of the controllers: a gateway client whose one driver reaches the
// simulated devices of this process (SimulatedDevice) through a gateway on this machine. Where the
// gateway is, is a setting of the gateway (its "Address" parameter, "localhost" by default); a
// connection to any other machine is refused.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    [TypeGuid("{6A7D3A63-3D1B-4C64-9B7E-1B9E0C7D2A51}")]
    public class LocalGatewayClient : IGatewayClient
    {
        private static readonly LocalGatewayDriver s_driver = new LocalGatewayDriver();

        public IGatewayDriver[] GetGatewayDrivers()
        {
            return new IGatewayDriver[] { s_driver };
        }

        public IGatewayConnection CreateConnection(IGatewayDriver driver, IGatewayParams paramsDriver)
        {
            return new LocalGatewayConnection(driver, paramsDriver);
        }
    }
}
