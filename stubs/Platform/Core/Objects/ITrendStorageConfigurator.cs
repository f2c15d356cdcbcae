// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITrendStorageConfigurator
    {
        void OpenTrendStorageDialog(IWin32Window owner);
    }
}
