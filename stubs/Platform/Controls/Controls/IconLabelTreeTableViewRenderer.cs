// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IconLabelTreeTableViewRenderer
    {
        public static object NormalString { get; set; }

        public IconLabelTreeTableViewRenderer(bool arg0)
        {
        }
        protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex) { throw new NotImplementedException(); }

        protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex) { throw new NotImplementedException(); }

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) { }
        public StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
        {
            throw new NotImplementedException();
        }

        public string ConvertToString(IconLabelTreeTableViewCellData label)
        {
            throw new NotImplementedException();
        }
    }
}
