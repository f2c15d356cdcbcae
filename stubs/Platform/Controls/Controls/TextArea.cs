// Stand-in for the platform's text area of the syntax editor control: the control that shows the
// lines and lets its extensions paint each of them, in the order of their priority. The lines are
// shown and typed in a text box: each change typed goes into the buffer as a removal and an
// insertion (a change the buffer refuses is undone in the box), each change of the buffer shows.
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

        private readonly TextBox _box = new TextBox { Multiline = true, AcceptsTab = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

        private bool _bShowing;

        internal Buffer Buffer;

        public TextArea()
        {
            Controls.Add(_box);
            _box.TextChanged += OnBoxTextChanged;
            _box.KeyDown += (sender, e) => OnKeyDown(e);
            _box.KeyUp += (sender, e) => OnKeyUp(e);
        }

        /// <summary>Mono's text box takes the size last asked of it when its window is made (docking asks none): the area's.</summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            _box.Size = ClientSize;
        }

        /// <summary>Shows the buffer's text where the box shows another (not while the box's change goes into it).</summary>
        internal void ShowText()
        {
            if (_bShowing || Buffer == null || _box.Text.Replace("\r\n", "\n") == Buffer.Text)
                return;
            _bShowing = true;
            _box.Text = Buffer.Text.Replace("\n", Environment.NewLine);
            _bShowing = false;
        }

        private void OnBoxTextChanged(object sender, EventArgs e)
        {
            if (_bShowing || Buffer == null)
                return;
            string stNew = _box.Text.Replace("\r\n", "\n"), stOld = Buffer.Text;
            int nStart = 0, nEnd = 0, nCommon = Math.Min(stNew.Length, stOld.Length);
            while (nStart < nCommon && stNew[nStart] == stOld[nStart])
                nStart++;
            while (nEnd < nCommon - nStart && stNew[stNew.Length - 1 - nEnd] == stOld[stOld.Length - 1 - nEnd])
                nEnd++;
            _bShowing = true;
            Buffer.Remove(nStart, stOld.Length - nStart - nEnd);
            Buffer.Insert(nStart, stNew.Substring(nStart, stNew.Length - nStart - nEnd));
            _bShowing = false;
            ShowText();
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
