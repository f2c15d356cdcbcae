// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core
{
    public class TableCell
    {
        public TableCell()
        {
        }
        public int Row { get; set; }

        public object Tag { get; set; }

        public Color ForeColor { get; set; }

        public string Value { get; set; }

        public EditableChoiceTableCellEditor Editor { get; set; }

        public bool NoEdit { get; set; }
    }
}
