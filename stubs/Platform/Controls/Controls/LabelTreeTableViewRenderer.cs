// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class LabelTreeTableViewRenderer
    {
        public static object NormalStringWithReadOnly { get; set; }

        public static ITreeTableViewRenderer NormalString { get; set; }
        protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex) { throw new NotImplementedException(); }

        protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex) { throw new NotImplementedException(); }

        protected virtual string ConvertToString(object value) { throw new NotImplementedException(); }

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) { }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) { throw new NotImplementedException(); }

        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g) { throw new NotImplementedException(); }

        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex) { throw new NotImplementedException(); }

        protected virtual Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex) { throw new NotImplementedException(); }

        public StringFormat _leftFormat { get; set; }

        public object _rightFormat { get; set; }

        public object _centerFormat { get; set; }

        protected LabelTreeTableViewRenderer(bool bPathEllipses)
        {
        }

        public StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
        {
            throw new NotImplementedException();
        }
    }
}
