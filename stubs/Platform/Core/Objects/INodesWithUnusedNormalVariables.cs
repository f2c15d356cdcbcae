// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INodesWithUnusedNormalVariables
    {
        object Remove(AbstractSymbolConfigLeafTreeTableNode arg0);

        object Add(AbstractSymbolConfigLeafTreeTableNode arg0);
    }
}
