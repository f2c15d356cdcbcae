// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IInputActionFactory3 : PELTELOR.ElreVia.VisualElem.IInputActionFactory2
    {
        bool IsCompatibleWith(System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.IInputAction> configuredInputActions);
    }
}
