// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemSpecialPainting
    {
        SpecialPaintMode PaintMode { get; }

        void Paint(SpecialPaintMode paintInfo, Graphics g);
    }
}
