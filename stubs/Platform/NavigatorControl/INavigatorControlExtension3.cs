// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension3 : INavigatorControlExtension2
    {
        NavigatorProjectRenderingCallback GetProjectRenderingCallback(INavigatorControl control);
    }
}
