// Stand-in for the platform's text area of the syntax editor control: the control that shows the
// lines (in a fixed-width font, a tab as one column), the selection and the caret, lets its
// extensions paint each line, in the order of their priority, and hands keys and clicks to the control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TextArea : Control
    {
        private readonly List<KeyValuePair<int, TextAreaExtension>> _extensions = new List<KeyValuePair<int, TextAreaExtension>>();

        public TextArea()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Font = new Font(FontFamily.GenericMonospace, 9f);
            BackColor = SystemColors.Window;
            Cursor = Cursors.IBeam;
        }

        private SynEdControl Owner
        {
            get { return Parent as SynEdControl; }
        }

        /// <summary>The width of a column of the fixed-width font.</summary>
        internal int ColumnWidth
        {
            get { return Math.Max(1, TextRenderer.MeasureText("MMMMMMMMMM", Font, Size.Empty, TextFormatFlags.NoPadding).Width / 10); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            SynEdControl owner = Owner;
            if (owner == null)
                return;
            int selectionStart, selectionEnd;
            owner.GetSelectionRange(out selectionStart, out selectionEnd);
            string[] lines = owner.Buffer.Text.Split('\n');
            int start = 0;
            for (int line = 0; line < lines.Length; start += lines[line].Length + 1, line++)
            {
                int y = (line - owner.FirstLine) * LineHeight;
                if (y < 0 || y >= Height)
                    continue;
                int end = start + lines[line].Length;
                int from = Math.Max(start, selectionStart), to = Math.Min(end + 1, selectionEnd);
                if (from < to)
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, (from - start) * ColumnWidth - owner.HorizontalOffset, y, (to - from) * ColumnWidth, LineHeight);
                TextRenderer.DrawText(e.Graphics, lines[line].Replace('\t', ' '), Font, new Point(-owner.HorizontalOffset, y), ForeColor, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);
                foreach (TextAreaExtension extension in Extensions)
                    extension.PaintValidLine(e.Graphics, line - owner.FirstLine, line, start, end, y);
                if (Focused && owner.CaretLine == line)
                {
                    int x = (owner.CaretPosition - start) * ColumnWidth - owner.HorizontalOffset;
                    e.Graphics.DrawLine(SystemPens.WindowText, x, y, x, y + LineHeight - 1);
                }
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & ~Keys.Shift;
            return Owner == null || !Owner.SingleLine || key != Keys.Tab && key != Keys.Enter;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && Owner != null && Owner.HandleKey(e.KeyData))
                e.Handled = e.SuppressKeyPress = true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!e.Handled && !char.IsControl(e.KeyChar) && Owner != null)
                Owner.Type(e.KeyChar);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && Owner != null)
                Owner.PlaceCaret(e.X, e.Y, (ModifierKeys & Keys.Shift) != 0);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && Owner != null)
                Owner.PlaceCaret(e.X, e.Y, true);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Owner != null)
            {
                Owner.FirstLine = Math.Max(0, Math.Min(Owner.Buffer.LineCount - 1, Owner.FirstLine - Math.Sign(e.Delta) * 3));
                Invalidate();
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        public int LineHeight
        {
            get { return Font.Height; }
        }

        public IEnumerable<TextAreaExtension> Extensions
        {
            get { return _extensions.OrderBy(p => p.Key).Select(p => p.Value); }
        }

        public void AddExtension(int nPriority, TextAreaExtension extension)
        {
            _extensions.Add(new KeyValuePair<int, TextAreaExtension>(nPriority, extension));
            Invalidate();
        }

        public void RemoveExtension(TextAreaExtension extension)
        {
            _extensions.RemoveAll(p => p.Value == extension);
            Invalidate();
        }
    }
}
