// Stand-in for the iptb library: a text box for an IP address in dotted form; it raises
// ValueChanged when the text changes.
using System;
using System.Windows.Forms;

namespace iptb
{
    public class IPTextBox : TextBox
    {
        public event EventHandler ValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, e);
        }
    }
}
