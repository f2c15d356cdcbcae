// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IFrame9 : IFrame8
    {
        IPerspectiveManager PerspectiveMgr { get; }

        ViewVisibility GetVisibility(IView view);
        void FlashView(IView messageViewToFlash);
    }
}
