// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementPainter2 : PELTELOR.ElreVia.VisualElem.IVisualElementPainter
    {
        PELTELOR.ElreVia.VisualPaintCommands.IOfflinePaintCommandStream DrawElement(PELTELOR.ElreVia.VisualElem.IVisualElem elem);
    }
}
