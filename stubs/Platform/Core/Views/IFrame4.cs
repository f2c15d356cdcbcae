// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IFrame4 : PELTELOR.ElreVia.Core.Views.IFrame3
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Views.ViewCancelEventArgs> ViewClosing;
    }
}
