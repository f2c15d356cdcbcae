// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class EditGroupAction
    {
        public EditGroupAction(PELTELOR.ElreVia.Core.GroupNode groupNode, PELTELOR.ElreVia.Core.GroupListModel groupListModel, PELTELOR.ElreVia.Core.UserListModel userListModel, System.Windows.Forms.UserControl rightsMgmtPage, object groupName, object arg5, object arg6)
        {
        }
    }
}
