// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IconLabelTreeTableViewRenderer
    {
        public static object NormalString { get; set; }

        public IconLabelTreeTableViewRenderer(bool arg0)
        {
        }
        protected virtual System.Drawing.Brush GetForeColorBrush(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex) { throw new System.NotImplementedException(); }

        protected virtual System.Drawing.FontStyle GetFontStyle(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex) { throw new System.NotImplementedException(); }

        public virtual void DrawCell(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g) { }
        public System.Drawing.StringFormat GetStringFormat(PELTELOR.ElreVia.Controls.Controls.TreeTableView view, int nColumnIndex)
        {
            throw new System.NotImplementedException();
        }

        public string ConvertToString(PELTELOR.ElreVia.Controls.Controls.IconLabelTreeTableViewCellData label)
        {
            throw new System.NotImplementedException();
        }
    }
}
