// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TextAreaExtension
    {
        public virtual void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y) { }

        public virtual string GetToolTipText(int x, int y) { throw new NotImplementedException(); }
    }
}
