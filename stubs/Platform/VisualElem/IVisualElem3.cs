// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem3 : IVisualElem2
    {
        Guid[] GetElementSpecificLanguageModelGuids();
    }
}
