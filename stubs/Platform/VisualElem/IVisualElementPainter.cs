// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementPainter
    {
        PELTELOR.ElreVia.VisualPaintCommands.IOfflinePaintCommandStream DrawElement(string stElementType, PELTELOR.ElreVia.VisualElem.ITypeNodeTree elemDesc);
    }
}
