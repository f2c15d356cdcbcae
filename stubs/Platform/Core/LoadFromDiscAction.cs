// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LoadFromDiscAction
    {
        public LoadFromDiscAction(PELTELOR.ElreVia.Core.GroupListModel groupListModel, PELTELOR.ElreVia.Core.UserListModel userListModel, System.Windows.Forms.UserControl rightsMgmtPage, PELTELOR.ElreVia.Core.IDeviceUserManagement userMgmt, string fileName)
        {
        }
        public void Redo()
        {
            throw new System.NotImplementedException();
        }
    }
}
