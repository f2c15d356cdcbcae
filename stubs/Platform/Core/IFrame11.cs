// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IFrame11 : IFrame10
    {
        Rectangle GetFloatingRectangle(IView view, bool arg1);

        void CloseView(IView viewToClose);

        void OpenView(object factoryGuid, object instanceData);

        IViewInfo GetViewInfo(IView view);

        IEnumerable<IView> GetViews();
    }
}
