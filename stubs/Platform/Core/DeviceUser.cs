// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceUser
    {
        public DeviceUser(IDeviceUserManagement3 arg0, DeviceUserManagementFlags userFlags, string userName)
        {
        }
        public object PasswordHash { get; set; }

        public object Flags { get; set; }

        public object Name { get; set; }

        public void SetPasswordHashNoCheck(string passwordHash)
        {
            throw new NotImplementedException();
        }
    }
}
