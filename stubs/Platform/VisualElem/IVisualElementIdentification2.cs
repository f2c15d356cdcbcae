// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementIdentification2 : PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification
    {
        PELTELOR.ElreVia.VisualElem.IAvailableInputEvent[] AvailableInputEvents { get; }
    }
}
