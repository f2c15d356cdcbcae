// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class UploadAction
    {
        public UploadAction(PELTELOR.ElreVia.Core.GroupListModel groupListModel, PELTELOR.ElreVia.Core.UserListModel userListModel, System.Windows.Forms.UserControl rightsMgmtPage, PELTELOR.ElreVia.Core.IDeviceUserManagement userMgmt)
        {
        }
        public void Redo()
        {
            throw new System.NotImplementedException();
        }
    }
}
