// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension3 : PELTELOR.ElreVia.NavigatorControl.INavigatorControlExtension2
    {
        PELTELOR.ElreVia.Core.NavigatorProjectRenderingCallback GetProjectRenderingCallback(PELTELOR.ElreVia.NavigatorControl.INavigatorControl control);
    }
}
