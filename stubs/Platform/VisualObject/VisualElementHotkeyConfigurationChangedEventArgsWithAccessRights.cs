// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public class VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights
    {
        public VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights(PELTELOR.ElreVia.VisualElem.VisualElementHotkeyConfigurationChangedValue valueType, object value, int iElementId, System.Collections.ArrayList ElemAccessRights)
        {
        }
        public System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Objects.IVisuAccessRightInHotkey> HotkeyAccessRightsFromElement { get; set; }

        public int ElementId { get; set; }
    }
}
