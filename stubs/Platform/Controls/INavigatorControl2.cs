// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.Controls
{
    public interface INavigatorControl2 : INavigatorControl
    {
    }
}
