// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Security
{
    public interface IX509ProjectEncryptionControl
    {
        Control Control { get; }

        bool Save(ref string stMessage, ref Control failedControl);

        void Initialize(int handle);
    }
}
