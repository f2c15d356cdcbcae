// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public enum HotkeyRaiseEvents
    {
        KeyUp,
        KeyDown,
        None,
        OnKeyDown,
        OnKeyUp
    }
}
