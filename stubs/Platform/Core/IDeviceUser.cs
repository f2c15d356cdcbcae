// Stand-in for the platform's device user: a user of the device's user management.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceUser
    {
        string Name { get; }

        DeviceUserManagementFlags Flags { get; }
    }
}
