// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UserManagement
{
    public interface IUserManagement
    {
        IAuthentication GetAuthentication(int appHandle);

        object GetUsers(object handle);

        IEnumerable<IGroup> GetGroups(object handle);
    }
}
