// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class MultilineTextTreeTableViewRenderer
    {
        protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex) { throw new NotImplementedException(); }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) { throw new NotImplementedException(); }

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) { }

        public string GetStringForPreferredWidth(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException();
        }

        public StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
        {
            throw new NotImplementedException();
        }

        public Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException();
        }
        public Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException();
        }
    }
}
