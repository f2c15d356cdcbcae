// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualElemDelegate2 : IVisualElemDelegate
    {
        void DynamicArrayChildInserted(object visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, ITypeNode child);

        void DynamicArrayChildDeleted(object visualElemMemberProvider, IDynamicArrayNode dynamicArrayNode, int iDeleteIndex);
    }
}
