// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceGroupList : IEnumerable<IDeviceGroup>
    {
        int Count { get; }

        DeviceUserManagementFlags Flags { get; }

        IDeviceGroup this[object i] { get; }
    }
}
