// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IPOUChildren
    {
        bool TryGetValue(string arg0, out SymbolConfigPouTreeTableNode treeNode);
    }
}
