// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualObject
{
    public class GradientEditorDialog
    {
        public GradientEditorDialog(GradientView gradient, bool bUseTransparency)
        {
        }
        public object Gradient { get; set; }

        public DialogResult ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
