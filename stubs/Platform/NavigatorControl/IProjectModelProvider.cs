// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface IProjectModelProvider
    {
        PELTELOR.ElreVia.NavigatorControl.IProjectModel CreateProjectModel(PELTELOR.ElreVia.NavigatorControl.INavigatorControl control, int effectiveProjectHandle, System.Guid structuredViewGuid);
    }
}
