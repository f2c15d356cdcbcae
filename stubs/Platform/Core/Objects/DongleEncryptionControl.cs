// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class DongleEncryptionControl : System.Windows.Forms.Control
    {
        public DongleEncryptionControl()
        {
        }
        public bool Save(ref string stMessage, ref System.Windows.Forms.Control failedControl)
        {
            throw new System.NotImplementedException();
        }
    }
}
