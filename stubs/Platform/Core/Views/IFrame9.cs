// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IFrame9 : PELTELOR.ElreVia.Core.Views.IFrame8
    {
        PELTELOR.ElreVia.WorkspaceObject.IPerspectiveManager PerspectiveMgr { get; }

        PELTELOR.ElreVia.Core.Views.ViewVisibility GetVisibility(PELTELOR.ElreVia.Core.Views.IView view);
        void FlashView(PELTELOR.ElreVia.Core.Views.IView messageViewToFlash);
    }
}
