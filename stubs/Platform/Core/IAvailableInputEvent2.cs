// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IAvailableInputEvent2 : IAvailableInputEvent
    {
        string LocalizedCategory { get; }
    }
}
