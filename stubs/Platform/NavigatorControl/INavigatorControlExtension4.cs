// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension4 : PELTELOR.ElreVia.NavigatorControl.INavigatorControlExtension3
    {
        PELTELOR.ElreVia.Core.NavigatorActionButtonCallback GetAdditionalActionButtonCallback(PELTELOR.ElreVia.NavigatorControl.INavigatorControl control);
    }
}
