// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFrame11 : PELTELOR.ElreVia.Core.IFrame10
    {
        System.Drawing.Rectangle GetFloatingRectangle(PELTELOR.ElreVia.Core.Views.IView view, bool arg1);

        void CloseView(PELTELOR.ElreVia.Core.Views.IView viewToClose);

        void OpenView(object factoryGuid, object instanceData);

        PELTELOR.ElreVia.Core.Views.IViewInfo GetViewInfo(PELTELOR.ElreVia.Core.Views.IView view);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Views.IView> GetViews();
    }
}
