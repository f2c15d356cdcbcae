// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension5 : PELTELOR.ElreVia.NavigatorControl.INavigatorControlExtension4
    {
        PELTELOR.ElreVia.NavigatorControl.INavigatorControlObjectNodeRenderer GetObjectNodeRenderer(PELTELOR.ElreVia.NavigatorControl.INavigatorControl control);
    }
}
