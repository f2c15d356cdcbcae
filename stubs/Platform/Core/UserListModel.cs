// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class UserListModel : AbstractTreeTableModel
    {
        public UserListModel(TreeTableView usersView, IDeviceUserManagement userMgmt)
        {
        }
        public PELTELOR.ElreVia.Core.Breakpoints.ISentinel Sentinel { get; set; }

        public void Refill()
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }
    }
}
