// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
    public class MoveConnectionLineAction
    {
        public MoveConnectionLineAction(object host, PELTELOR.ElreVia.Core.Objects.ICFCLineSegment lineSegment, PELTELOR.ElreVia.CFCObject.ICFCRoutingImplementationObject routingInfo, System.Drawing.Point pointGrid, PELTELOR.ElreVia.Utilities.IRoutingTable routingTable, PELTELOR.ElreVia.CFCEditor.ICFCViewModel arg5)
        {
        }
        public object NewEndpoint { get; set; }

        public object NewStartpoint { get; set; }
    }
}
