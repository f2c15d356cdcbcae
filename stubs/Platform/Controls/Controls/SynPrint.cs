// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class SynPrint
    {
        public SynPrint(SynPrintChunk[] parChunks, Properties propertie, int arg2, int nLine)
        {
        }
        public bool PrintPage(Graphics graphics, Rectangle thisPageRect, out int nConsumedHeight)
        {
            throw new NotImplementedException();
        }
    }
}
