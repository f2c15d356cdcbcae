// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementPainter3 : PELTELOR.ElreVia.VisualElem.IVisualElementPainter2
    {
        PELTELOR.ElreVia.VisualPaintCommands.IOfflinePaintCommandStream DrawElement(PELTELOR.ElreVia.VisualElem.IVisualElem elem, bool bForStaticElements, PELTELOR.ElreVia.Core.IStaticElementBuffer staticElementBuffer, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder byteOrder, out bool bStaticElement);

        void Initialize(int nProjectHandle, System.Guid gdVisu);
    }
}
