// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SetExecutionOrderDialog
    {
        public SetExecutionOrderDialog()
        {
        }
        public int NewOrder { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.Controls.Controls.CFCGfxEdControl control)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(int nOldOrder, int nMin, int nMax)
        {
            throw new System.NotImplementedException();
        }
    }
}
