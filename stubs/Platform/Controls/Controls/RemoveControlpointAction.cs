// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class RemoveControlpointAction
    {
        public RemoveControlpointAction(object host, PELTELOR.ElreVia.CFCObject.ICFCRoutingImplementationObject impl, PELTELOR.ElreVia.Utilities.IRoutingTable routingTable, System.Collections.Generic.IEnumerable<long> connectionIds, System.Drawing.Point pointGrid)
        {
        }
    }
}
