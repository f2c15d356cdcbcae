// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CreateControlpointAction
    {
        public CreateControlpointAction(object host, PELTELOR.ElreVia.CFCObject.ICFCRoutingImplementationObject impl, System.Collections.Generic.IEnumerable<long> linesIndices, System.Drawing.Point gridPos)
        {
        }
    }
}
