// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UserManagement
{
    public interface IUserManagement
    {
        IAuthentication GetAuthentication(int appHandle);

        IUserList GetUsers(int nProjectHandle);

        IEnumerable<IGroup> GetGroups(int nProjectHandle);
    }
}
