// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericListNode : PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode> ChildNodes { get; }

        void InsertAndDeleteFromList(PELTELOR.ElreVia.Core.Objects.IObject obj, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProjectCompare.IDiffGenericListMemberNode> insertions, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.ProjectCompare.IDiffGenericListMemberNode> deletions);
    }
}
