// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class FixedChoiceCellTreeTableViewCellData
    {
        public FixedChoiceCellTreeTableViewCellData(int nSelectedNode, object listSyncUnits)
        {
        }
        public IList<object> Items { get; set; }

        public int Selection { get; set; }
    }
}
