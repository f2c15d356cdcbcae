// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    public interface IHotkeyActionFactory
    {
        IExecuteStandardAction CreateStandardAction(IInputAction newInputAction);

        IExecuteMouseAction CreateMouseAction();
    }
}
