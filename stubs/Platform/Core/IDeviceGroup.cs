// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceGroup
    {
        string Name { get; }

        PELTELOR.ElreVia.Core.Online.DeviceUserManagementFlags Flags { get; }

        PELTELOR.ElreVia.Core.IUserMembers UserMembers { get; }
    }
}
