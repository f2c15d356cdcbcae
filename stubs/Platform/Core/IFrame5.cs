// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFrame5 : PELTELOR.ElreVia.Core.Views.IFrame4
    {
        PELTELOR.ElreVia.Core.Views.IViewInfo GetViewInfo(PELTELOR.ElreVia.Core.Views.IView q);

        PELTELOR.ElreVia.Core.IViews GetViews();

        bool IsVisible(PELTELOR.ElreVia.NavigatorControl.INavigatorControl mtreeNavi);
    }
}
