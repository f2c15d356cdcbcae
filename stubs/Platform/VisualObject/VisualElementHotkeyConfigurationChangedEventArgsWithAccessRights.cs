// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    public class VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights : VisualElementHotkeyConfigurationChangedEventArgs
    {
        public VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights(VisualElementHotkeyConfigurationChangedValue valueType, object value, int iElementId, ArrayList ElemAccessRights)
            : base(valueType, value, iElementId)
        {
            if (ElemAccessRights != null)
                HotkeyAccessRightsFromElement = new System.Collections.Generic.List<IVisuAccessRightInHotkey>(System.Linq.Enumerable.OfType<IVisuAccessRightInHotkey>(ElemAccessRights));
        }
        public System.Collections.Generic.ICollection<IVisuAccessRightInHotkey> HotkeyAccessRightsFromElement { get; set; }

    }
}
