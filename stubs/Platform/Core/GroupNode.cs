// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GroupNode
    {
        public PELTELOR.ElreVia.UserManagement.IGroup Group { get; set; }
    }
}
