// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GenericCellTreeTableViewRenderer
    {
        public static object Generic { get; set; }
        protected virtual System.Drawing.Brush GetForeColorBrush(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex) { throw new System.NotImplementedException(); }
    }
}
