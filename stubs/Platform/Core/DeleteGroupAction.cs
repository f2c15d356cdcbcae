// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeleteGroupAction
    {
        public DeleteGroupAction(PELTELOR.ElreVia.Core.GroupListModel groupListModel, PELTELOR.ElreVia.Core.UserListModel userListModel, System.Windows.Forms.UserControl rightsMgmtPage, PELTELOR.ElreVia.Core.IDeviceUserManagement userMgmt, object name)
        {
        }
    }
}
