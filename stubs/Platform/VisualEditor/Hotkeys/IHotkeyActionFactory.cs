// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    public interface IHotkeyActionFactory
    {
        PELTELOR.ElreVia.VisualObject.IExecuteStandardAction CreateStandardAction(PELTELOR.ElreVia.VisualElem.IInputAction newInputAction);

        PELTELOR.ElreVia.VisualObject.IExecuteMouseAction CreateMouseAction();
    }
}
