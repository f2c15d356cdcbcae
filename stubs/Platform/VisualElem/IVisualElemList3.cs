// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemList3 : IVisualElemList2
    {
        IBackgroundSettings Background { get; }
    }
}
