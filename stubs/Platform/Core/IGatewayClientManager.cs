// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core
{
    public interface IGatewayClientManager
    {
        IGatewayClient GetClientForDriver(Guid guidDriver);

        IGatewayDriver GetDriver(Guid guidDriver);
    }
}
