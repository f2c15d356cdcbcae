// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public enum InputActionCondition
    {
        WithElem,
        WithoutElem,
        Internal,
        InternalCustomEvent,
        VariablesAndKeyboard,
        Standard,
        Variables,
        Execute,
        Entry,
        Exit,
        Exec
    }
}
