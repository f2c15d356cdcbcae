// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInputEvent
    {
        IInputAction[] Actions { get; }

        string MethodName { get; }

        string EventName { get; }
    }
}
