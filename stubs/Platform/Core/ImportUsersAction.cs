// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ImportUsersAction
    {
        public ImportUsersAction(System.Windows.Forms.UserControl arg0, PELTELOR.ElreVia.Controls.Controls.TreeTableView usersView, PELTELOR.ElreVia.Core.GroupListModel groupListModel, PELTELOR.ElreVia.Core.UserListModel userListModel, PELTELOR.ElreVia.Core.IDeviceUserManagement userMgmt, System.Guid[] userSids, string[] userNames, string[][] userGroupNames)
        {
        }
    }
}
