// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCEditor;

namespace PELTELOR.ElreVia.Core
{
    public class CFCSourceConnectionMarkCell
    {
        public CFCSourceConnectionMarkCell(ICFCViewModel adapter, object id)
        {
        }
    }
}
