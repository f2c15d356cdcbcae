// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Security
{
    public interface IX509ProjectEncryptionControl
    {
        System.Windows.Forms.Control Control { get; }

        bool Save(ref string stMessage, ref System.Windows.Forms.Control failedControl);

        void Initialize(int handle);
    }
}
