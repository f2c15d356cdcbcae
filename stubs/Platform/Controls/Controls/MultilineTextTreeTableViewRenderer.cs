// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class MultilineTextTreeTableViewRenderer
    {
        protected virtual System.Drawing.FontStyle GetFontStyle(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex) { throw new System.NotImplementedException(); }

        public virtual int GetPreferredWidth(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g) { throw new System.NotImplementedException(); }

        public virtual void DrawCell(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g) { }

        public string GetStringForPreferredWidth(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex)
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.StringFormat GetStringFormat(PELTELOR.ElreVia.Controls.Controls.TreeTableView view, int nColumnIndex)
        {
            throw new System.NotImplementedException();
        }

        public System.Drawing.Brush GetForeColorBrush(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex)
        {
            throw new System.NotImplementedException();
        }
        public System.Drawing.Brush GetBackColorBrush(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex)
        {
            throw new System.NotImplementedException();
        }
    }
}
