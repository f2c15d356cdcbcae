// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GroupListModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public GroupListModel(PELTELOR.ElreVia.Controls.Controls.TreeTableView groupsView, PELTELOR.ElreVia.Core.IDeviceUserManagement userMgmt)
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
