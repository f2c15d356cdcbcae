// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class NodeIndexCellData
    {
        public NodeIndexCellData(TreeTableViewNode node, int nColumnIndex)
        {
        }
        public int ColumnIndex { get; set; }

        public PELTELOR.ElreVia.Core.INode Node { get; set; }
    }
}
