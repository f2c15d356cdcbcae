// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInputConfiguration2 : IInputConfiguration
    {
        void SetInputActions(IInputEvent inputEvent, IEnumerable<IInputAction> inputActions);
    }
}
