// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public class FrameSelectionLocallyControl : Control
    {
        public FrameSelectionLocallyControl()
        {
        }
        public ILocalFrameSelectionChange Selection { get; set; }

        public IVisualElem[] FrameElements { get; set; }

        public void Scale(SizeF factor)
        {
            throw new NotImplementedException();
        }
    }
}
