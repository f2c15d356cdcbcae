// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.UserManagement
{
    public interface IUser
    {
        string Name { get; }
        DeviceUserFlags Flags { get; }
    }
}
