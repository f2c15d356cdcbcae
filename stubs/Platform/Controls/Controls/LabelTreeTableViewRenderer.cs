// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Draws a cell value as one line of text in the view's font, highlighted when the row is
    /// selected. Subclasses change the text, colours and font style.
    /// </summary>
    public class LabelTreeTableViewRenderer : ITreeTableViewRenderer
    {
        public static readonly ITreeTableViewRenderer NormalString = new LabelTreeTableViewRenderer(false);

        /// <summary>Like NormalString, but cells that cannot be edited are drawn in grey.</summary>
        public static readonly ITreeTableViewRenderer NormalStringWithReadOnly = new LabelTreeTableViewRenderer(false, true);

        protected readonly StringFormat _leftFormat;
        protected readonly StringFormat _rightFormat;
        protected readonly StringFormat _centerFormat;
        private readonly bool _bGrayReadOnly;

        public LabelTreeTableViewRenderer(bool bPathEllipses)
            : this(bPathEllipses, false)
        {
        }

        private LabelTreeTableViewRenderer(bool bPathEllipses, bool bGrayReadOnly)
        {
            _bGrayReadOnly = bGrayReadOnly;
            _leftFormat = CreateFormat(StringAlignment.Near, bPathEllipses);
            _rightFormat = CreateFormat(StringAlignment.Far, bPathEllipses);
            _centerFormat = CreateFormat(StringAlignment.Center, bPathEllipses);
        }

        private static StringFormat CreateFormat(StringAlignment alignment, bool bPathEllipses)
        {
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Alignment = alignment;
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = bPathEllipses ? StringTrimming.EllipsisPath : StringTrimming.EllipsisCharacter;
            return format;
        }

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            DrawBackground(node, nColumnIndex, g, rect);
            DrawText(node, nColumnIndex, g, rect, GetStringRepresentation(node, nColumnIndex));
        }

        internal void DrawBackground(TreeTableViewNode node, int nColumnIndex, Graphics g, Rectangle rect)
        {
            Brush back = GetBackColorBrush(node, nColumnIndex);
            if (back != null)
                g.FillRectangle(back, rect);
        }

        internal void DrawText(TreeTableViewNode node, int nColumnIndex, Graphics g, Rectangle rect, string stText)
        {
            TreeTableView view = node.View;
            if (view == null || string.IsNullOrEmpty(stText))
                return;
            FontStyle style = GetFontStyle(node, nColumnIndex);
            Brush fore = GetForeColorBrush(node, nColumnIndex) ?? SystemBrushes.WindowText;
            rect.Inflate(-2, 0);
            if (style == view.Font.Style)
            {
                g.DrawString(stText, view.Font, fore, rect, GetStringFormat(view, nColumnIndex));
            }
            else
            {
                using (Font font = new Font(view.Font, style))
                    g.DrawString(stText, font, fore, rect, GetStringFormat(view, nColumnIndex));
            }
        }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return MeasureText(node, nColumnIndex, g, GetStringRepresentation(node, nColumnIndex));
        }

        internal int MeasureText(TreeTableViewNode node, int nColumnIndex, Graphics g, string stText)
        {
            TreeTableView view = node.View;
            if (view == null || string.IsNullOrEmpty(stText))
                return 6;
            using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                return (int)Math.Ceiling(g.MeasureString(stText, font).Width) + 6;
        }

        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
        }

        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return ConvertToString(node.CellValues[nColumnIndex]);
        }

        protected virtual string ConvertToString(object value)
        {
            return value != null ? value.ToString() : string.Empty;
        }

        protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            TreeTableView view = node.View;
            if (node.Selected && view != null && (view.Focused || view.ContainsFocus))
                return SystemBrushes.HighlightText;
            if (_bGrayReadOnly && view != null && !IsEditable(node, nColumnIndex))
                return SystemBrushes.GrayText;
            if (view == null || view.ForeColor == SystemColors.WindowText || view.ForeColor == SystemColors.ControlText)
                return SystemBrushes.WindowText;
            return new SolidBrush(view.ForeColor);
        }

        private static bool IsEditable(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode modelNode = node.View.GetModelNode(node);
            ITreeTableModel model = node.View.Model;
            return !node.View.ReadOnly && modelNode != null && model != null
                && model.IsColumnEditable(nColumnIndex) && modelNode.IsEditable(nColumnIndex);
        }

        protected virtual Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            TreeTableView view = node.View;
            if (node.Selected && view != null)
            {
                if (view.Focused || view.ContainsFocus)
                    return SystemBrushes.Highlight;
                if (!view.HideSelection)
                    return SystemBrushes.Control;
            }
            return null;
        }

        protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            TreeTableView view = node.View;
            return view != null ? view.Font.Style : FontStyle.Regular;
        }

        /// <summary>The format for the column's alignment: left, right or centred, on one line.</summary>
        public StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
        {
            HorizontalAlignment alignment = HorizontalAlignment.Left;
            if (view != null && nColumnIndex >= 0 && nColumnIndex < view.Columns.Count)
                alignment = view.Columns[nColumnIndex].TextAlign;
            if (alignment == HorizontalAlignment.Right)
                return _rightFormat;
            if (alignment == HorizontalAlignment.Center)
                return _centerFormat;
            return _leftFormat;
        }
    }
}
