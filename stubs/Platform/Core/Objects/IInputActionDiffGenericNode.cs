// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInputActionDiffGenericNode
    {
        IInputAction InputAction { get; }

        int VirtualIndex { get; }
    }
}
