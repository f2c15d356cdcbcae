// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.Core
{
    public interface IFrame5 : IFrame4
    {
        IViewInfo GetViewInfo(IView q);

        bool IsVisible(INavigatorControl mtreeNavi);
    }
}
