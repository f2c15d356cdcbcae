// Stand-in for the platform (declared from what its callers use): the modifier keys of a
// visualization hotkey, as flags (its callers OR them); the parts name each in several spellings.
namespace PELTELOR.ElreVia.VisualObject
{
    [System.Flags]
    public enum HotkeyModifiers
    {
        None = 0,
        Alt = 1,
        HOT_A = Alt,
        Control = 2,
        Ctrl = Control,
        HOT_C = Control,
        Shift = 4,
        HOT_S = Shift
    }
}
