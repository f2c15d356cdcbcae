// Stand-in for the platform's user management helper: the name of the user logged on to an
// online device (null when nobody is, or the device does not tell).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.UserManagement
{
    public class UserManagementHelper
    {
        public static string GetOnlineUserName(IOnlineDevice onlineDevice)
        {
            IOnlineDevice4 device = onlineDevice as IOnlineDevice4;
            return device == null ? null : device.LoggedOnUsername;
        }
    }
}
