// Stand-in for the platform's IP address control: a text box holding the four numbers of an
// address separated by dots. AddressBytes can be bound (AddressBytesChanged); FieldChangedEvent is
// raised when the text changes.
using System;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IPAddressControl : TextBox
    {
        public IPAddressControl()
        {
            Text = "0.0.0.0";
        }

        public byte[] AddressBytes
        {
            get { return GetAddressBytes(); }
            set { SetAddressBytes(value ?? new byte[4]); }
        }

        public event EventHandler AddressBytesChanged;

        public event EventHandler<FieldChangedEventArgs> FieldChangedEvent;

        /// <summary>The four bytes of the address shown (zero for a field that is not a byte).</summary>
        public byte[] GetAddressBytes()
        {
            string[] parts = Text.Split('.');
            return Enumerable.Range(0, 4).Select(i => { byte b; return i < parts.Length && byte.TryParse(parts[i].Trim(), out b) ? b : (byte)0; }).ToArray();
        }

        public void SetAddressBytes(byte[] iPArray)
        {
            Text = string.Join(".", iPArray.Select(b => b.ToString()).ToArray());
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (AddressBytesChanged != null)
                AddressBytesChanged(this, e);
            if (FieldChangedEvent != null)
                FieldChangedEvent(this, new FieldChangedEventArgs());
        }
    }
}
