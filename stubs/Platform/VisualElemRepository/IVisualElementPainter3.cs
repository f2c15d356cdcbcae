// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementPainter3 : IVisualElementPainter2
    {
        IOfflinePaintCommandStream DrawElement(IVisualElem elem, bool bForStaticElements, IStaticElementBuffer staticElementBuffer, ByteOrder byteOrder, out bool bStaticElement);

        void Initialize(int nProjectHandle, Guid gdVisu);
    }
}
