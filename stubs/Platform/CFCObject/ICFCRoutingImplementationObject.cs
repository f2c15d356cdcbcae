// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCRoutingImplementationObject
    {
        PELTELOR.ElreVia.CFCObject.ICFCConnectionPathTable RoutingPaths { get; }

        PELTELOR.ElreVia.CFCObject.ICFCItemList Items { get; }

        object Find(long connectionId);
    }
}
