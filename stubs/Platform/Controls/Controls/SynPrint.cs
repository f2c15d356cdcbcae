// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SynPrint
    {
        public SynPrint(PELTELOR.ElreVia.Controls.Controls.SynPrintChunk[] parChunks, PELTELOR.ElreVia.Controls.Controls.Properties propertie, int arg2, int nLine)
        {
        }
        public bool PrintPage(System.Drawing.Graphics graphics, System.Drawing.Rectangle thisPageRect, out int nConsumedHeight)
        {
            throw new System.NotImplementedException();
        }
    }
}
