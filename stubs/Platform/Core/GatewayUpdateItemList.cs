// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GatewayUpdateItemList
    {
        public GatewayUpdateItemList()
        {
        }
        public void Remove(PELTELOR.ElreVia.Core.GatewayNetworkNode arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
