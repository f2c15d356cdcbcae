// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    public class VisualElementHotkeyConfigurationChangedEventArgs : EventArgs
    {
        public VisualElementHotkeyConfigurationChangedEventArgs(VisualElementHotkeyConfigurationChangedValue valueType, object value, int iElementId)
        {
        }
        public HotkeyRaiseEvents HotkeyEvents { get; set; }

        public VisualElementHotkeyConfigurationChangedValue ChangedValue { get; set; }

        public bool Control { get; set; }

        public bool Shift { get; set; }

        public bool Alt { get; set; }

        public string KeyName { get; set; }

        public int ElementId { get; set; }
    }
}
