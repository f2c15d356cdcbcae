// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class CFCProxyCell : PELTELOR.ElreVia.Controls.Controls.GfxCell
    {
        public CFCProxyCell(PELTELOR.ElreVia.Controls.Controls.GfxCell cellInfo)
        {
        }
        public PELTELOR.ElreVia.Utilities.ICell Cell { get; set; }

        public System.Drawing.Rectangle Bounds { get; set; }
    }
}
