// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericContentProviderBase
    {
        bool AcceptSingle(IDiffGenericNodePair selection);

        bool CanAcceptSingle(IDiffGenericNodePair selection);
    }
}
