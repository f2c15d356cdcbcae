// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class DeleteGroupAction
    {
        public DeleteGroupAction(GroupListModel groupListModel, UserListModel userListModel, UserControl rightsMgmtPage, IDeviceUserManagement userMgmt, object name)
        {
        }
    }
}
