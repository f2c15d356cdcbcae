// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class EditUserAction
    {
        public EditUserAction(PELTELOR.ElreVia.Core.UserNode userNode, PELTELOR.ElreVia.Core.GroupListModel groupListModel, PELTELOR.ElreVia.Core.UserListModel userListModel, string password, string context, PELTELOR.ElreVia.Core.Online.DeviceUserManagementFlags flags)
        {
        }
    }
}
