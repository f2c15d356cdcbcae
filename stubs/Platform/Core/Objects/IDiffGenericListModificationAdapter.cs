// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Writes the list that the list algorithm computed into the object being merged.</summary>
    public interface IDiffGenericListModificationAdapter
    {
        object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember);

        void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList);
    }
}
