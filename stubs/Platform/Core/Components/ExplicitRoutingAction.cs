// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public class ExplicitRoutingAction
    {
        public ExplicitRoutingAction(object host, object routingPaths, ICFCRoutingImplementationObject routingImplementationObject)
        {
        }
    }
}
