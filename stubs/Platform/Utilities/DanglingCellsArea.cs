// Stand-in for the platform's graphical editor control library: the area of the canvas where cells
// that are being inserted or moved hang before they are dropped.
using System.Drawing;

namespace PELTELOR.ElreVia.Utilities
{
    public class DanglingCellsArea
    {
        public DanglingCellsArea(Rectangle rectangle, bool bFixed)
        {
            Rectangle = rectangle;
            Fixed = bFixed;
        }

        public Rectangle Rectangle { get; private set; }

        public bool Fixed { get; private set; }
    }
}
