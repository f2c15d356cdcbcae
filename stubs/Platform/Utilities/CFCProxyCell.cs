// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Utilities
{
    public class CFCProxyCell : GfxCell
    {
        public CFCProxyCell(GfxCell cellInfo)
        {
        }
        public ICell Cell { get; set; }

        public Rectangle Bounds { get; set; }
    }
}
