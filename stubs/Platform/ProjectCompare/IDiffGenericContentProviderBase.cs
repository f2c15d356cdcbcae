// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericContentProviderBase
    {
        bool AcceptSingle(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodePair selection);

        bool CanAcceptSingle(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodePair selection);
    }
}
