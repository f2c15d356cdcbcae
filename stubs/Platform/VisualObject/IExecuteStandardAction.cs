// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IExecuteStandardAction : PELTELOR.ElreVia.VisualObject.IHotkeyAction
    {
        PELTELOR.ElreVia.VisualElem.IInputAction InputAction { get; }
    }
}
