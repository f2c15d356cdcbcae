// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.UserManagement
{
    public interface IUser
    {
        string Name { get; }
        PELTELOR.ElreVia.Core.DeviceUserFlags Flags { get; }
    }
}
