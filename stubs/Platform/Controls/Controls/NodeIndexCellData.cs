// Stand-in for the platform: the tree-table control family (written from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Names one cell: a view node and a column.</summary>
    public class NodeIndexCellData
    {
        public NodeIndexCellData(TreeTableViewNode node, int nColumnIndex)
        {
            Node = node;
            ColumnIndex = nColumnIndex;
        }

        public TreeTableViewNode Node { get; }

        public int ColumnIndex { get; }
    }
}
