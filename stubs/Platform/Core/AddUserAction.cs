// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class AddUserAction
    {
        public AddUserAction(GroupListModel groupListModel, UserListModel userListModel, IDeviceUserManagement userMgmt, string userName, string password, string context, DeviceUserManagementFlags flags)
        {
        }
    }
}
