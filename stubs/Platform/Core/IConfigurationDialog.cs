// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core
{
    public interface IConfigurationDialog
    {
        void Dispose();

        DialogResult ShowDialogAndStorePosition();
    }
}
