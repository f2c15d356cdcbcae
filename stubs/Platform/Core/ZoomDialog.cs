// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ZoomDialog
    {
        public ZoomDialog()
        {
        }
        public float ZoomFactor { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(PELTELOR.ElreVia.Core.Views.IVisualEditor3 arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
