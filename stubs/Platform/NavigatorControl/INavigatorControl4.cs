// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControl4 : INavigatorControl3
    {
        bool ShowMenuSortType { get; set; }
    }
}
