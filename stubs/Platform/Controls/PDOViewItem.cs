// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls
{
    public class PDOViewItem : ListViewItem
    {
        public PDOViewItem(object pdo)
        {
        }
        public object Text { get; set; }

        public List<PDOMappingViewItem> MappingItems { get; set; }

        public object pdo { get; set; }

        public bool Selected { get; set; }
        public bool ReadOnly { get; set; }
    }
}
