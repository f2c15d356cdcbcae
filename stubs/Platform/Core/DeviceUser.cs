// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceUser
    {
        public DeviceUser(PELTELOR.ElreVia.Core.IDeviceUserManagement3 arg0, PELTELOR.ElreVia.Core.Online.DeviceUserManagementFlags userFlags, string userName)
        {
        }
        public object PasswordHash { get; set; }

        public object Flags { get; set; }

        public object Name { get; set; }

        public void SetPasswordHashNoCheck(string passwordHash)
        {
            throw new System.NotImplementedException();
        }
    }
}
