// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControl6 : INavigatorControl5
    {
        bool UpdateGlobalSelection { get; }
    }
}
