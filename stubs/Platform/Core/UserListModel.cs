// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class UserListModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public UserListModel(PELTELOR.ElreVia.Controls.Controls.TreeTableView usersView, PELTELOR.ElreVia.Core.IDeviceUserManagement userMgmt)
        {
        }
        public PELTELOR.ElreVia.Core.Breakpoints.ISentinel Sentinel { get; set; }

        public void Refill()
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }
    }
}
