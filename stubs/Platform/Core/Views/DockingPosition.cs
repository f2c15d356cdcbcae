// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public enum DockingPosition
    {
        Left,
        Bottom,
        Right,
        Top,
        Floating,
        PositionDocument,
        DockingSite,
        RelatedObject,
        FirstAutoHide,
        LastAutoHide,
        First,
        Last,
        Client,
        Float,
        Document,
        Middle,
        AtPrimaryEditor,
        Tabbed,
        All,
        Mdi,
        MDI,
        Down
    }
}
