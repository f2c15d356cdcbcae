// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem4 : IVisualElem3
    {

        void UpdateElementSpecificLanguageModelGuids();
    }
}
