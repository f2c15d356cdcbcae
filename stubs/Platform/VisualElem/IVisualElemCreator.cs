// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemCreator
    {
        IVisualElem CreateVisualElement(string instanceName);

        List<IInputActionCreator> GetInputActions(string stEvent);

        void AddComplexInput(IToggleCreator creatorToggle);
    }
}
