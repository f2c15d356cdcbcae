// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemSpecialPainting
    {
        PELTELOR.ElreVia.Core.Components.SpecialPaintMode PaintMode { get; }

        void Paint(PELTELOR.ElreVia.Core.Components.SpecialPaintMode paintInfo, System.Drawing.Graphics g);
    }
}
