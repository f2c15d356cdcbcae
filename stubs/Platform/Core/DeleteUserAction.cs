// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class DeleteUserAction
    {
        public DeleteUserAction(GroupListModel groupListModel, UserListModel userListModel, IDeviceUserManagement userMgmt, object name)
        {
        }
    }
}
