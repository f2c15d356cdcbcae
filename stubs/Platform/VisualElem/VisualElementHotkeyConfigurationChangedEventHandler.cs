// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public delegate void VisualElementHotkeyConfigurationChangedEventHandler(object sender, VisualElementHotkeyConfigurationChangedEventArgs e);
}
