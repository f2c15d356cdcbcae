// Stand-in for the platform (declared from what its callers use).

using PELTELOR.ElreVia.Core.Online;
namespace PELTELOR.ElreVia.Core
{
    public class DeleteUserAction
    {
        public DeleteUserAction(GroupListModel groupListModel, UserListModel userListModel, IDeviceUserManagement userMgmt, object name)
        {
        }
    }
}
