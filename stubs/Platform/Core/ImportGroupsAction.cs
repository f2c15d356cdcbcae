// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class ImportGroupsAction
    {
        public ImportGroupsAction(TreeTableView groupsView, GroupListModel groupListModel, UserListModel userListModel, UserControl rightsMgmtPage, IDeviceUserManagement userMgmt, string[] groupNames, string[][] userNames)
        {
        }
    }
}
