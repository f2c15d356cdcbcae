// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    public class VisualElementHotkeyConfigurationChangedEventArgs : EventArgs
    {
        public VisualElementHotkeyConfigurationChangedEventArgs(VisualElementHotkeyConfigurationChangedValue valueType, object value, int iElementId)
        {
            ChangedValue = valueType;
            ElementId = iElementId;
            switch (valueType)
            {
                case VisualElementHotkeyConfigurationChangedValue.KeyName:
                case VisualElementHotkeyConfigurationChangedValue.Key:
                    KeyName = value as string;
                    break;
                case VisualElementHotkeyConfigurationChangedValue.Alt:
                    Alt = value is bool && (bool)value;
                    break;
                case VisualElementHotkeyConfigurationChangedValue.Shift:
                    Shift = value is bool && (bool)value;
                    break;
                case VisualElementHotkeyConfigurationChangedValue.Control:
                    Control = value is bool && (bool)value;
                    break;
                case VisualElementHotkeyConfigurationChangedValue.HotkeyRaiseEvents:
                case VisualElementHotkeyConfigurationChangedValue.Events:
                    if (value is HotkeyRaiseEvents)
                        HotkeyEvents = (HotkeyRaiseEvents)value;
                    break;
            }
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
