// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControl5 : PELTELOR.ElreVia.NavigatorControl.INavigatorControl4
    {
        PELTELOR.ElreVia.NavigatorControl.IProjectModelProvider ProjectModelProvider { get; set; }
    }
}
