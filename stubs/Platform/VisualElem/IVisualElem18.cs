// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem18 : PELTELOR.ElreVia.VisualElem.IVisualElem17
    {
        event System.EventHandler<PELTELOR.ElreVia.VisualObject.VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights> HotkeysWithAccessRightsChanged;

        PELTELOR.ElreVia.PropertyView.IPropertyViewNode GetPropertyRootNodeForDiff();
    }
}
