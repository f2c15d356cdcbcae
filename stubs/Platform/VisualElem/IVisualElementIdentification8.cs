// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementIdentification8 : IVisualElementIdentification7
    {
    }
}
