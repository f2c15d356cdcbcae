// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.UserManagement
{
    public interface IUserManagement5 : IUserManagement4
    {
    }
}
