// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OnlineUI.GatewayTree
{
    public class NetworkNodeData
    {
        public NetworkNodeData(string treeString, string treeString1, System.Drawing.FontStyle fontStyle, int imageIndex)
        {
        }
    }
}
