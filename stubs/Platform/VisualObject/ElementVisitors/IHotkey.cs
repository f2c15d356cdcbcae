// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualObject.ElementVisitors
{
    public interface IHotkey
    {
        HotkeyModifiers Modifiers { get; }

        string CanonicalKeyName { get; }
        bool ReactToKeyDown { get; set; }
    }
}
