// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCRoutingConnection
    {
        long ConnectionId { get; set; }

        ICFCPoint StartPoint { get; set; }

        bool IsUnroutable { get; set; }
    }
}
