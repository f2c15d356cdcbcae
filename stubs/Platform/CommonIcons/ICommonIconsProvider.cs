// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.CommonIcons
{
    public interface ICommonIconsProvider
    {
        Icon GetIcon(string iconName);
    }
}
