// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public class PDOMappingViewItem
    {
        public PDOMappingViewItem(PELTELOR.ElreVia.Controls.PDOViewItem arg0, object mappingItem)
        {
        }
        public object SubItems { get; set; }

        public bool ReadOnly { get; set; }

        public System.Windows.Forms.ListViewItem Parent { get; set; }

        public object Mapping { get; set; }

        public int Index { get; set; }

        public bool Selected { get; set; }
    }
}
