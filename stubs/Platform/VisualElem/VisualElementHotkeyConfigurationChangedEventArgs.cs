// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public class VisualElementHotkeyConfigurationChangedEventArgs : System.EventArgs
    {
        public VisualElementHotkeyConfigurationChangedEventArgs(PELTELOR.ElreVia.VisualElem.VisualElementHotkeyConfigurationChangedValue valueType, object value, int iElementId)
        {
        }
        public PELTELOR.ElreVia.VisualObject.HotkeyRaiseEvents HotkeyEvents { get; set; }

        public PELTELOR.ElreVia.VisualElem.VisualElementHotkeyConfigurationChangedValue ChangedValue { get; set; }

        public bool Control { get; set; }

        public bool Shift { get; set; }

        public bool Alt { get; set; }

        public string KeyName { get; set; }

        public int ElementId { get; set; }
    }
}
