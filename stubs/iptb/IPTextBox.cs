// Stand-in for the iptb library: a text box for an IP address in dotted form; it raises
// ValueChanged when the text changes.
using System;
using System.Linq;
using System.Windows.Forms;

namespace iptb
{
    public class IPTextBox : TextBox
    {
        public event EventHandler ValueChanged;

        /// <summary>The four bytes of the address in the text (zeros for a part that is not a byte).</summary>
        public byte[] IpByteArray
        {
            get
            {
                var parts = (Text ?? string.Empty).Split('.');
                return Enumerable.Range(0, 4).Select(i => { byte b; return i < parts.Length && byte.TryParse(parts[i], out b) ? b : (byte)0; }).ToArray();
            }
            set { Text = string.Join(".", value); }
        }

        public string ToolTipText { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, e);
        }
    }
}
