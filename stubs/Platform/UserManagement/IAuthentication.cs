// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.UserManagement
{
    public interface IAuthentication
    {
        bool CheckPassword(Guid userId, string text);
    }
}
