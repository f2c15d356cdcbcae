// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AddUserAction
    {
        public AddUserAction(PELTELOR.ElreVia.Core.GroupListModel groupListModel, PELTELOR.ElreVia.Core.UserListModel userListModel, PELTELOR.ElreVia.Core.IDeviceUserManagement userMgmt, string userName, string password, string context, PELTELOR.ElreVia.Core.Online.DeviceUserManagementFlags flags)
        {
        }
    }
}
