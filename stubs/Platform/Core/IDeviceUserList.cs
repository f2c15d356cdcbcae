// Stand-in for the platform's device user list: the users of the device's user management.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceUserList : IEnumerable<IDeviceUser>
    {
        int Count { get; }

        DeviceUserManagementFlags Flags { get; }

        IDeviceUser this[int nIndex] { get; }
    }
}
