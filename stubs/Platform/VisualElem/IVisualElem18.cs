// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem18 : IVisualElem17
    {
        event EventHandler<VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights> HotkeysWithAccessRightsChanged;

        IPropertyViewNode GetPropertyRootNodeForDiff();
    }
}
