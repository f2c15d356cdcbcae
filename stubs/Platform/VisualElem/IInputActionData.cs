// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionData
    {
        int ActionNr { get; }

        int EventNr { get; }

        PELTELOR.ElreVia.VisualElem.IVisualElem VisualElem { get; }

        PELTELOR.ElreVia.VisualElem.IInputAction InputAction { get; set; }
    }
}
