using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>The gateways of the communication page whose update (scan) is pending; a removed gateway leaves it.</summary>
    public class GatewayUpdateItemList
    {
        readonly List<GatewayNetworkNode> _items = new List<GatewayNetworkNode>();

        public void Remove(GatewayNetworkNode node)
        {
            _items.Remove(node);
        }
    }
}
