// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCRoutingImplementationObject
    {
        ICFCConnectionPathTable RoutingPaths { get; set; }

        ICFCItemList Items { get; }

        object Find(long connectionId);
    }
}
