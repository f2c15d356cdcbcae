// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IExecuteStandardAction : IHotkeyAction
    {
        IInputAction InputAction { get; }
    }
}
