// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TextAreaExtension
    {
        public virtual void PaintValidLine(System.Drawing.Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y) { }

        public virtual string GetToolTipText(int x, int y) { throw new System.NotImplementedException(); }
    }
}
