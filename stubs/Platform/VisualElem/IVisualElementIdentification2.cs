// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementIdentification2 : IVisualElementIdentification
    {
        IAvailableInputEvent[] AvailableInputEvents { get; }
    }
}
