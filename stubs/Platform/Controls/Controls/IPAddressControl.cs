// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IPAddressControl : Control
    {
        public IPAddressControl()
        {
        }
        public bool ReadOnly { get; set; }

        public string Name { get; set; }

        public Size MinimumSize { get; set; }

        public Color BackColor { get; set; }

        public byte[] AddressBytes { get; set; }

        public event EventHandler<FieldChangedEventArgs> FieldChangedEvent;

        public bool Enabled { get; set; }

        public IDataBindings DataBindings { get; set; }

        /// <summary>The four bytes of the address shown.</summary>
        public byte[] GetAddressBytes()
        {
            return AddressBytes == null ? new byte[4] : (byte[])AddressBytes.Clone();
        }

        public void SetAddressBytes(byte[] iPArray)
        {
            AddressBytes = (byte[])iPArray.Clone();
            Text = string.Join(".", Array.ConvertAll(AddressBytes, b => b.ToString()));
        }
    }
}
