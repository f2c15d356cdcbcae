// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    public class VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights
    {
        public VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights(VisualElementHotkeyConfigurationChangedValue valueType, object value, int iElementId, ArrayList ElemAccessRights)
        {
        }
        public System.Collections.Generic.ICollection<IVisuAccessRightInHotkey> HotkeyAccessRightsFromElement { get; set; }

        public int ElementId { get; set; }
    }
}
