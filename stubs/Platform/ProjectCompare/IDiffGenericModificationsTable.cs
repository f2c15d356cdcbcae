// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericModificationsTable
    {
        bool IsDirty();

        void AssignModifications(object obj);

        void AcceptValueModification(IDiffGenericNodePair selection);

        void AcceptInsertionToList(IDiffGenericListNode listNode, IDiffGenericListMemberNode listMemberNode);

        void AcceptChildReplacements(IDiffGenericNodeWithReplacableChildren actionNode, int arg1, IDiffGenericNode nodeToInsert);

        void AcceptDeletionFromList(IDiffGenericListNode listNode, IDiffGenericListMemberNode listMemberNode);

        bool TryGetAcceptValue(object arg0, out object effectiveValue);

        bool TryGetChildReplacements(IDiffGenericNodeWithReplacableChildren root, out IEnumerable<IDiffGenericChildReplacement> replacements);
    }
}
