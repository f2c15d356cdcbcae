// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IHotkeyInput
    {
        long Id { get; }

        int ElementId { get; set; }

        PELTELOR.ElreVia.VisualObject.IHotkeyAction InputAction { get; set; }

        PELTELOR.ElreVia.VisualObject.ElementVisitors.IHotkey Hotkey { get; }

        object Clone();
    }
}
