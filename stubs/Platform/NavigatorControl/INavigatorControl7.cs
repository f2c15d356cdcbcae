// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControl7 : INavigatorControl6
    {
        NavigatorControlAddObjectFilterCallback AddObjectFilterCallback { get; set; }
    }
}
