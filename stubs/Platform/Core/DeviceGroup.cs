// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceGroup
    {
        public DeviceGroup(IDeviceUserManagement3 arg0, DeviceUserManagementFlags groupFlags, string groupName, LList<string> userMembers, LList<string> groupMembers)
        {
        }
        public IEnumerable<string> GroupMembers { get; set; }

        public IEnumerable<string> UserMembers { get; set; }

        public object Flags { get; set; }

        public object Name { get; set; }
    }
}
