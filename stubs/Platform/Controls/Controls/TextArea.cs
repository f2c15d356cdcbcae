// Stand-in for the platform's text area of the syntax editor control: the control that shows the
// lines (in fixed-width columns, with the caret while it has the focus) and lets its extensions
// paint each of them, in the order of their priority; a click puts the caret there.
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

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var control = Parent as SynEdControl;
            if (control == null)
                return;
            Buffer buffer = control.Buffer;
            for (int line = control.FirstLine, y = 0; line < buffer.LineCount && y < Height; line++, y += LineHeight)
            {
                string text = buffer.GetLineText(line);
                for (int i = 0; i < text.Length; i++)
                    TextRenderer.DrawText(e.Graphics, text[i].ToString(), Font, new Point(i * control.CharWidth - control.HorizontalOffset, y), ForeColor, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
                foreach (TextAreaExtension extension in Extensions)
                    extension.PaintValidLine(e.Graphics, line - control.FirstLine, line, buffer.GetLineStartOffset(line), buffer.GetLineEndOffset(line), y);
            }
            if (Focused)
            {
                Point caret = control.OffsetToXY(Math.Min(control.CaretPosition, buffer.Length));
                e.Graphics.DrawLine(SystemPens.WindowText, caret.X, caret.Y, caret.X, caret.Y + LineHeight);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            var control = Parent as SynEdControl;
            if (control != null)
                control.MoveCaretPosition(control.XYToOffset(e.X, e.Y));
            Invalidate();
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
    }
}
