// Stand-in for the tztb library: a text box for a time zone offset; it raises ValueChanged when the
// text changes.
using System;
using System.Windows.Forms;

namespace tztb
{
    public class TZTextBox : TextBox
    {
        public event EventHandler ValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, e);
        }
    }
}
