// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCEditor;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CFCBoxElementCell
    {
        public CFCBoxElementCell(ICFCViewModel adapter, object id)
        {
        }
    }
}
