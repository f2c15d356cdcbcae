// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.OnlineUI.GatewayTree
{
    public class NetworkNodeData
    {
        public NetworkNodeData(string treeString, string treeString1, FontStyle fontStyle, int imageIndex)
        {
        }
    }
}
