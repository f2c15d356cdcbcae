// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.UserManagement
{
    public class UserManagementHelper
    {
        public static string GetOnlineUserName(IOnlineDevice5 onlineDevice)
        {
            throw new NotImplementedException();
        }
    }
}
