// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public class TypeNodeAction
    {
        public TypeNodeAction(ITypeNode applySourceNode, ITypeNode applyTargetNode, GenericObject2 caller)
        {
        }
    }
}
