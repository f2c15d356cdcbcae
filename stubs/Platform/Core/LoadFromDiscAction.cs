// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class LoadFromDiscAction
    {
        public LoadFromDiscAction(GroupListModel groupListModel, UserListModel userListModel, UserControl rightsMgmtPage, IDeviceUserManagement userMgmt, string fileName)
        {
        }
        public void Redo()
        {
            throw new NotImplementedException();
        }
    }
}
