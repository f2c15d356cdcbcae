// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDiffGenericListModificationAlgorithm
    {
        void ExecuteListModifications(IDiffGenericListModificationAdapter listAdapter, IDiffGenericListNode arg1, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions);
    }
}
