// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class UnroutableConnection
    {
        public UnroutableConnection(System.Drawing.Point startPoint, System.Drawing.Point endPoint, long arg2)
        {
        }
        public long ConnectionId { get; set; }

        public System.Drawing.Point EndPoint { get; set; }

        public System.Drawing.Point StartPoint { get; set; }
    }
}
