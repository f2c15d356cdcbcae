// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInputEvent
    {
        PELTELOR.ElreVia.VisualElem.IInputAction[] Actions { get; }

        string MethodName { get; }

        object EventName { get; }
    }
}
