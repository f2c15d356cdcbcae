// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls
{
    public class PDOMappingViewItem
    {
        public PDOMappingViewItem(PDOViewItem arg0, object mappingItem)
        {
        }
        public object SubItems { get; set; }

        public bool ReadOnly { get; set; }

        public ListViewItem Parent { get; set; }

        public object Mapping { get; set; }

        public int Index { get; set; }

        public bool Selected { get; set; }
    }
}
