// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementPainter2 : IVisualElementPainter
    {
        IOfflinePaintCommandStream DrawElement(IVisualElem elem);
    }
}
