// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCRoutingConnection
    {
        long ConnectionId { get; }

        PELTELOR.ElreVia.CFCObject.ICFCPoint StartPoint { get; set; }

        bool IsUnroutable { get; set; }
    }
}
