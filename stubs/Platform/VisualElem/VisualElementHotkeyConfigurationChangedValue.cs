// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public enum VisualElementHotkeyConfigurationChangedValue
    {
        KeyName,
        Alt,
        Shift,
        Control,
        HotkeyRaiseEvents,
        AccessRights,
        Events,
        Key
    }
}
