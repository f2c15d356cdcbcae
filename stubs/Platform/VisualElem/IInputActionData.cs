// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionData
    {
        int ActionNr { get; }

        int EventNr { get; }

        IVisualElem VisualElem { get; }

        IInputAction InputAction { get; set; }
    }
}
