// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public class EditGroupAction
    {
        public EditGroupAction(GroupNode groupNode, GroupListModel groupListModel, UserListModel userListModel, UserControl rightsMgmtPage, object groupName, object arg5, object arg6)
        {
        }
    }
}
