// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualObject.ElementVisitors;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IHotkeyInput
    {
        long Id { get; }

        int ElementId { get; set; }

        IHotkeyAction InputAction { get; set; }

        IHotkey Hotkey { get; }

        object Clone();
    }
}
