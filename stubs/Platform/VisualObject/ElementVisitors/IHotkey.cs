// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualObject.ElementVisitors
{
    public interface IHotkey
    {
        HotkeyModifiers Modifiers { get; set; }

        string CanonicalKeyName { get; set; }
        bool ReactToKeyDown { get; set; }
    }
}
