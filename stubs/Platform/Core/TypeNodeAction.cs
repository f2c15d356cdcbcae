// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TypeNodeAction
    {
        public TypeNodeAction(PELTELOR.ElreVia.VisualElem.ITypeNode applySourceNode, PELTELOR.ElreVia.VisualElem.ITypeNode applyTargetNode, PELTELOR.ElreVia.Core.Objects.GenericObject2 caller)
        {
        }
    }
}
