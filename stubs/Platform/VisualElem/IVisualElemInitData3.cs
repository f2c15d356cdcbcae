// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemInitData3 : IVisualElemInitData2
    {
        int Id { get; }
    }
}
