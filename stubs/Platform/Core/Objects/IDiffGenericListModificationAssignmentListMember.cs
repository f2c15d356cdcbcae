// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDiffGenericListModificationAssignmentListMember : IDiffGenericListModificationAssignmentBase
    {
        IDiffGenericListMemberNode ListMember { get; }
    }
}
