// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
    public class MoveConnectionLineAction
    {
        public MoveConnectionLineAction(object host, ICFCLineSegment lineSegment, ICFCRoutingImplementationObject routingInfo, Point pointGrid, IRoutingTable routingTable, ICFCViewModel arg5)
        {
        }
        public object NewEndpoint { get; set; }

        public object NewStartpoint { get; set; }
    }
}
