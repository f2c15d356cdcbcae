// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ClearControlpointsAction
    {
        public ClearControlpointsAction(object host, object routingPaths, ICFCRoutingImplementationObject impl)
        {
        }
    }
}
