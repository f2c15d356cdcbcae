// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IInputActionFactory3 : IInputActionFactory2
    {
        bool IsCompatibleWith(IEnumerable<IInputAction> configuredInputActions);
    }
}
