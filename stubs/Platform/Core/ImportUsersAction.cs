// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class ImportUsersAction
    {
        public ImportUsersAction(UserControl arg0, TreeTableView usersView, GroupListModel groupListModel, UserListModel userListModel, IDeviceUserManagement userMgmt, Guid[] userSids, string[] userNames, string[][] userGroupNames)
        {
        }
    }
}
