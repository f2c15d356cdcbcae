// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IUnroutableConnection
    {
        Point EndPoint { get; }

        long ConnectionId { get; }

        Point StartPoint { get; }
    }
}
