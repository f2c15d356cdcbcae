// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.UserManagement
{
    public interface IUserManagement3 : IUserManagement2
    {
    }
}
