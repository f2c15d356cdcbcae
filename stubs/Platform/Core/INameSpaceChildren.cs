// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface INameSpaceChildren
    {
        bool TryGetValue(string arg0, out SymbolConfigNamespaceTreeTableNode subElement);
    }
}
