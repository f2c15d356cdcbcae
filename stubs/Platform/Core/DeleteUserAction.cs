// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeleteUserAction
    {
        public DeleteUserAction(PELTELOR.ElreVia.Core.GroupListModel groupListModel, PELTELOR.ElreVia.Core.UserListModel userListModel, PELTELOR.ElreVia.Core.IDeviceUserManagement userMgmt, object name)
        {
        }
    }
}
