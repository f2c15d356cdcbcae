// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GfxEdControl
    {
        public GfxCellCollection Cells { get; set; }

        public float ZoomFactor { get; set; }

        public Graphics CreateGraphics()
        {
            throw new NotImplementedException();
        }

        public void Refresh()
        {
            throw new NotImplementedException();
        }

        public void Print(PaintEventArgs pe)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}
