// Stand-in for the platform's CFC object: the routing data of a connection (where its path starts,
// whether it is locked by the user or could not be routed, the page it belongs to).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{93c117eb-0884-403b-b01e-28b89f47e041}")]
    public class CFCRoutingConnection : ICFCRoutingConnection2
    {
        public long ConnectionId { get; set; }

        public ICFCPoint StartPoint { get; set; }

        public bool IsUnroutable { get; set; }

        public bool IsLocked { get; set; }

        public long? CorrespondingPageId { get; set; }
    }
}
