// Stand-in for the platform's device group: a group of the device's user management and its members.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceGroup
    {
        string Name { get; }

        DeviceUserManagementFlags Flags { get; }

        IList<string> UserMembers { get; }
    }
}
