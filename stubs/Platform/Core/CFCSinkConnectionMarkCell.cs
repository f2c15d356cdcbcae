// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCEditor;

namespace PELTELOR.ElreVia.Core
{
    public class CFCSinkConnectionMarkCell
    {
        public CFCSinkConnectionMarkCell(ICFCViewModel adapter, object id)
        {
        }
    }
}
