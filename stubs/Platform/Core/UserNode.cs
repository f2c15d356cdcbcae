// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.Core
{
    public class UserNode
    {
        public IUser User { get; set; }
    }
}
