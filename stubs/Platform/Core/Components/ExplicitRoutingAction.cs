// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ExplicitRoutingAction
    {
        public ExplicitRoutingAction(object host, object routingPaths, PELTELOR.ElreVia.CFCObject.ICFCRoutingImplementationObject routingImplementationObject)
        {
        }
    }
}
