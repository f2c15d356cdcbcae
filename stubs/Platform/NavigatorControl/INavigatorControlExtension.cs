// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension
    {
        PELTELOR.ElreVia.NavigatorControl.NavigatorControlFilterCallback GetAdditionalFilterCallback(PELTELOR.ElreVia.NavigatorControl.INavigatorControl control);

        PELTELOR.ElreVia.Core.Objects.NavigatorRenderingCallback GetAdditionalRenderingCallback(PELTELOR.ElreVia.NavigatorControl.INavigatorControl control);
    }
}
