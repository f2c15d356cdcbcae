// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public class ZoomDialog
    {
        public ZoomDialog()
        {
        }
        public float ZoomFactor { get; set; }

        public DialogResult ShowDialog(IVisualEditor3 arg0)
        {
            throw new NotImplementedException();
        }
    }
}
