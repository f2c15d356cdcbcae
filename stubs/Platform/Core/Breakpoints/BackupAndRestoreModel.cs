// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Breakpoints
{
    public class BackupAndRestoreModel : AbstractTreeTableModel
    {
        public BackupAndRestoreModel(bool bUserCanSelect)
        {
        }
        public PELTELOR.ElreVia.Core.Breakpoints.ISentinel Sentinel { get; set; }

        public event TreeTableModelEventHandler Changed;

        public void Refill(LList<object> modelNodes)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }
    }
}
