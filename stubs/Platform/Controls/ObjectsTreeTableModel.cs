// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Controls
{
    public class ObjectsTreeTableModel : AbstractTreeTableModel
    {
        public ObjectsTreeTableModel(TreeTableView objectsView, IDeviceRightsManagement rightsMgmt)
        {
        }
        public PELTELOR.ElreVia.Core.Breakpoints.ISentinel Sentinel { get; set; }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void Refill()
        {
            throw new NotImplementedException();
        }
    }
}
