// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INodesWithUnusedNormalVariables
    {
        object Remove(PELTELOR.ElreVia.Core.AbstractSymbolConfigLeafTreeTableNode arg0);

        object Add(PELTELOR.ElreVia.Core.AbstractSymbolConfigLeafTreeTableNode arg0);
    }
}
