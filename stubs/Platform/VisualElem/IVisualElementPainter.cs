// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementPainter
    {
        IOfflinePaintCommandStream DrawElement(string stElementType, ITypeNodeTree elemDesc);
    }
}
