// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class EditUserAction
    {
        public EditUserAction(UserNode userNode, GroupListModel groupListModel, UserListModel userListModel, string password, string context, DeviceUserManagementFlags flags)
        {
        }
    }
}
