// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension2 : PELTELOR.ElreVia.NavigatorControl.INavigatorControlExtension
    {
        PELTELOR.ElreVia.Core.NavigatorIconCallback GetAdditionalIconCallback(PELTELOR.ElreVia.NavigatorControl.INavigatorControl control);
    }
}
