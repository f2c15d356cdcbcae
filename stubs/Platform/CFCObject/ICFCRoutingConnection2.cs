// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCRoutingConnection2 : PELTELOR.ElreVia.Utilities.ICFCRoutingConnection
    {
        long ConnectionId { get; set; }

        bool IsLocked { get; set; }

        long? CorrespondingPageId { get; set; }

        PELTELOR.ElreVia.CFCObject.ICFCPoint StartPoint { get; set; }
    }
}
