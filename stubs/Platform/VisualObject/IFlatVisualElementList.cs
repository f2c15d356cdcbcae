// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IFlatVisualElementList : IEnumerable<IVisualElem>
    {
        int Count { get; }

        void Initialize(object visualElemList);

        IVisualElem this[int index] { get; }
    }
}
