// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class LabelTreeTableViewRenderer
    {
        public static object NormalStringWithReadOnly { get; set; }

        public static PELTELOR.ElreVia.Controls.Controls.ITreeTableViewRenderer NormalString { get; set; }
        protected virtual System.Drawing.Brush GetForeColorBrush(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex) { throw new System.NotImplementedException(); }

        protected virtual System.Drawing.FontStyle GetFontStyle(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex) { throw new System.NotImplementedException(); }

        protected virtual string ConvertToString(object value) { throw new System.NotImplementedException(); }

        public virtual void DrawCell(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g) { }

        public virtual int GetPreferredWidth(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g) { throw new System.NotImplementedException(); }

        public virtual System.Drawing.Rectangle GetEditableArea(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g) { throw new System.NotImplementedException(); }

        public virtual string GetStringRepresentation(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex) { throw new System.NotImplementedException(); }

        protected virtual System.Drawing.Brush GetBackColorBrush(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex) { throw new System.NotImplementedException(); }

        public System.Drawing.StringFormat _leftFormat { get; set; }

        public object _rightFormat { get; set; }

        public object _centerFormat { get; set; }

        protected LabelTreeTableViewRenderer(bool bPathEllipses)
        {
        }

        public System.Drawing.StringFormat GetStringFormat(PELTELOR.ElreVia.Controls.Controls.TreeTableView view, int nColumnIndex)
        {
            throw new System.NotImplementedException();
        }
    }
}
