// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Breakpoints
{
    public class BackupAndRestoreModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public BackupAndRestoreModel(bool bUserCanSelect)
        {
        }
        public PELTELOR.ElreVia.Core.Breakpoints.ISentinel Sentinel { get; set; }

        public event PELTELOR.ElreVia.Core.TreeTableModelEventHandler Changed;

        public void Refill(PELTELOR.ElreVia.Utilities.LList<object> modelNodes)
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }
    }
}
