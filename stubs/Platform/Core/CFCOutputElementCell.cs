// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCEditor;

namespace PELTELOR.ElreVia.Core
{
    public class CFCOutputElementCell
    {
        public CFCOutputElementCell(ICFCViewModel adapter, object id)
        {
        }
    }
}
