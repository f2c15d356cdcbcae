// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.UserManagement
{
    public interface IUserManagement
    {
        PELTELOR.ElreVia.UserManagement.IAuthentication GetAuthentication(int appHandle);

        object GetUsers(object handle);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.UserManagement.IGroup> GetGroups(object handle);
    }
}
