// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class IPAddressControl : System.Windows.Forms.Control
    {
        public IPAddressControl()
        {
        }
        public bool ReadOnly { get; set; }

        public string Name { get; set; }

        public System.Drawing.Size MinimumSize { get; set; }

        public System.Drawing.Color BackColor { get; set; }

        public byte[] AddressBytes { get; set; }

        public event System.EventHandler<object> FieldChangedEvent;

        public bool Enabled { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IDataBindings DataBindings { get; set; }

        public byte[] GetAddressBytes()
        {
            throw new System.NotImplementedException();
        }

        public void SetAddressBytes(byte[] iPArray)
        {
            throw new System.NotImplementedException();
        }
    }
}
