// Stand-in for the platform's device group list: the groups of the device's user management.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceGroupList : IEnumerable<IDeviceGroup>
    {
        int Count { get; }

        DeviceUserManagementFlags Flags { get; }

        IDeviceGroup this[int nIndex] { get; }

        IDeviceGroup this[string stName] { get; }
    }
}
