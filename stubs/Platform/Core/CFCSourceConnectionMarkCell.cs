// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CFCSourceConnectionMarkCell
    {
        public CFCSourceConnectionMarkCell(PELTELOR.ElreVia.CFCEditor.ICFCViewModel adapter, object id)
        {
        }
    }
}
