// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ClearControlpointsAction
    {
        public ClearControlpointsAction(object host, object routingPaths, PELTELOR.ElreVia.CFCObject.ICFCRoutingImplementationObject impl)
        {
        }
    }
}
