// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A cell value that is one item of a fixed list, given by its index.</summary>
    public class FixedChoiceCellTreeTableViewCellData : GenericCellTreeTableViewCellData
    {
        public FixedChoiceCellTreeTableViewCellData(int nSelection, ICollection items)
        {
            Selection = nSelection;
            Items = items != null ? new ArrayList(items) : new ArrayList();
        }

        public override GenericCellDataType Type
        {
            get { return GenericCellDataType.FixedChoice; }
        }

        public IList Items { get; }

        public int Selection { get; set; }

        public override string ToString()
        {
            return Selection >= 0 && Selection < Items.Count && Items[Selection] != null ? Items[Selection].ToString() : string.Empty;
        }
    }
}
