// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.UserManagement
{
    public class UserManagementHelper
    {
        public static string GetOnlineUserName(PELTELOR.ElreVia.Core.Online.IOnlineDevice5 onlineDevice)
        {
            throw new System.NotImplementedException();
        }
    }
}
