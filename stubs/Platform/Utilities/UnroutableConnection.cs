// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public class UnroutableConnection
    {
        public UnroutableConnection(Point startPoint, Point endPoint, long arg2)
        {
        }
        public long ConnectionId { get; set; }

        public Point EndPoint { get; set; }

        public Point StartPoint { get; set; }
    }
}
