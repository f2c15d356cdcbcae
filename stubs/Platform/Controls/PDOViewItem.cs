// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public class PDOViewItem : System.Windows.Forms.ListViewItem
    {
        public PDOViewItem(object pdo)
        {
        }
        public object Text { get; set; }

        public System.Collections.Generic.List<PELTELOR.ElreVia.Controls.PDOMappingViewItem> MappingItems { get; set; }

        public object pdo { get; set; }

        public bool Selected { get; set; }
        public bool ReadOnly { get; set; }
    }
}
