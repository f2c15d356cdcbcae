// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemCreator
    {
        PELTELOR.ElreVia.VisualElem.IVisualElem CreateVisualElement(string empty);

        System.Collections.Generic.List<PELTELOR.ElreVia.VisualElem.IInputActionCreator> GetInputActions(string stEvent);

        void AddComplexInput(PELTELOR.ElreVia.Core.Components.IToggleCreator creatorToggle);
    }
}
