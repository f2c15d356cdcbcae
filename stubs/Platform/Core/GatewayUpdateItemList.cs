// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class GatewayUpdateItemList
    {
        public GatewayUpdateItemList()
        {
        }
        public void Remove(GatewayNetworkNode arg0)
        {
            throw new NotImplementedException();
        }
    }
}
