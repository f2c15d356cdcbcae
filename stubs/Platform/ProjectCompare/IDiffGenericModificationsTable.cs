// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericModificationsTable
    {
        bool IsDirty();

        void AssignModifications(object obj);

        void AcceptValueModification(PELTELOR.ElreVia.ProjectCompare.IDiffGenericNodePair selection);

        void AcceptInsertionToList(PELTELOR.ElreVia.ProjectCompare.IDiffGenericListNode listNode, PELTELOR.ElreVia.ProjectCompare.IDiffGenericListMemberNode listMemberNode);

        void AcceptChildReplacements(PELTELOR.ElreVia.Core.Objects.IDiffGenericNodeWithReplacableChildren actionNode, int arg1, PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode nodeToInsert);

        void AcceptDeletionFromList(PELTELOR.ElreVia.ProjectCompare.IDiffGenericListNode listNode, PELTELOR.ElreVia.ProjectCompare.IDiffGenericListMemberNode listMemberNode);

        bool TryGetAcceptValue(object arg0, out object effectiveValue);

        bool TryGetChildReplacements(PELTELOR.ElreVia.Core.Objects.IDiffGenericNodeWithReplacableChildren root, out System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IDiffGenericChildReplacement> replacements);
    }
}
