// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public class GradientEditorDialog
    {
        public GradientEditorDialog(PELTELOR.ElreVia.Controls.Controls.GradientView gradient1, bool bUseTransparency)
        {
        }
        public object Gradient { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            throw new System.NotImplementedException();
        }
    }
}
