// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ImportGroupsAction
    {
        public ImportGroupsAction(PELTELOR.ElreVia.Controls.Controls.TreeTableView groupsView, PELTELOR.ElreVia.Core.GroupListModel groupListModel, PELTELOR.ElreVia.Core.UserListModel userListModel, System.Windows.Forms.UserControl rightsMgmtPage, PELTELOR.ElreVia.Core.IDeviceUserManagement userMgmt, string[] groupNames, string[][] userNames)
        {
        }
    }
}
