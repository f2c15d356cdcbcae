// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCRoutingConnection2 : ICFCRoutingConnection
    {

        bool IsLocked { get; set; }

        long? CorrespondingPageId { get; set; }
    }
}
