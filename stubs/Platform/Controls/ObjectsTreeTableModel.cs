// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public class ObjectsTreeTableModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public ObjectsTreeTableModel(PELTELOR.ElreVia.Controls.Controls.TreeTableView objectsView, PELTELOR.ElreVia.Core.Online.IDeviceRightsManagement rightsMgmt)
        {
        }
        public PELTELOR.ElreVia.Core.Breakpoints.ISentinel Sentinel { get; set; }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }

        public void Refill()
        {
            throw new System.NotImplementedException();
        }
    }
}
