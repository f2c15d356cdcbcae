// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IHotkeyInput2 : PELTELOR.ElreVia.VisualObject.IHotkeyInput
    {
        System.Collections.Generic.List<PELTELOR.ElreVia.VisualObject.IVisuAccessRightHotkeyInfo> AccessRights { get; set; }

        int ElementId { get; }

        PELTELOR.ElreVia.VisualObject.IHotkeyAction InputAction { get; }

        PELTELOR.ElreVia.VisualObject.ElementVisitors.IHotkey Hotkey { get; }
    }
}
