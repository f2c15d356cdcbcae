// Stand-in for the platform (declared from what its callers use).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    public interface IVersionSelectionControlProvider
    {
        string ProviderName { get; }

        UserControl GetControl();
    }
}
