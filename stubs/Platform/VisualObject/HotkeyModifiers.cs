// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public enum HotkeyModifiers
    {
        Shift,
        None,
        Control,
        Alt,
        Ctrl,
        HOT_A,
        HOT_C,
        HOT_S
    }
}
