// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDiffGenericListModificationAlgorithm
    {
        void ExecuteListModifications(PELTELOR.ElreVia.Core.Objects.IDiffGenericListModificationAdapter listAdapter, PELTELOR.ElreVia.ProjectCompare.IDiffGenericListNode arg1, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProjectCompare.IDiffGenericListMemberNode> insertions, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProjectCompare.IDiffGenericListMemberNode> deletions);
    }
}
