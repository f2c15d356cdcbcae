// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInputConfiguration2 : PELTELOR.ElreVia.Core.Objects.IInputConfiguration
    {
        void SetInputActions(PELTELOR.ElreVia.Core.Objects.IInputEvent inputEvent, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.IInputAction> arg1);
    }
}
