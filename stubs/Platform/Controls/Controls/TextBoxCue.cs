// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TextBoxCue : Control
    {
        public TextBoxCue()
        {
        }
        public bool ShowEvenIfFocused { get; set; }

        public string Name { get; set; }

        public string CueText { get; set; }

        public Rectangle Bounds { get; set; }

        public string Text { get; set; }

        public bool Visible { get; set; }

        public event EventHandler LostFocus;

        public event EventHandler TextChanged;

        public bool Enabled { get; set; }
    }
}
