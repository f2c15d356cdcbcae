// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public enum ViewVisibility
    {
        AutoHide,
        Hidden,
        Visible
    }
}
