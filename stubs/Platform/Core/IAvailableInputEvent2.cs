// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IAvailableInputEvent2 : PELTELOR.ElreVia.VisualElem.IAvailableInputEvent
    {
        string LocalizedCategory { get; }
    }
}
