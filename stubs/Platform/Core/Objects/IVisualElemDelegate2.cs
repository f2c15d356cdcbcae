// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualElemDelegate2 : IVisualElemDelegate
    {
        void DynamicArrayChildInserted(PELTELOR.ElreVia.Core.IVisualElemMemberProvider visualElemMemberProvider, PELTELOR.ElreVia.Core.Objects.IDynamicArrayNode dynamicArrayNode, PELTELOR.ElreVia.VisualElem.ITypeNode child);

        void DynamicArrayChildDeleted(PELTELOR.ElreVia.Core.IVisualElemMemberProvider visualElemMemberProvider, PELTELOR.ElreVia.Core.Objects.IDynamicArrayNode dynamicArrayNode, int iDeleteIndex);
    }
}
