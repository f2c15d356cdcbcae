// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceGroup
    {
        public DeviceGroup(PELTELOR.ElreVia.Core.IDeviceUserManagement3 arg0, PELTELOR.ElreVia.Core.Online.DeviceUserManagementFlags groupFlags, string groupName, PELTELOR.ElreVia.Utilities.LList<string> userMembers, PELTELOR.ElreVia.Utilities.LList<string> groupMembers)
        {
        }
        public System.Collections.Generic.IEnumerable<string> GroupMembers { get; set; }

        public System.Collections.Generic.IEnumerable<string> UserMembers { get; set; }

        public object Flags { get; set; }

        public object Name { get; set; }
    }
}
