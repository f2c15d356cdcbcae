// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    [System.Flags]
    public enum DockingPosition
    {
        Left = 0x1,
        Bottom = 0x2,
        Right = 0x4,
        Top = 0x8,
        Floating = 0x10,
        PositionDocument = 0x20,
        DockingSite = 0x40,
        RelatedObject = 0x80,
        FirstAutoHide = 0x100,
        LastAutoHide = 0x200,
        First = 0x400,
        Last = 0x800,
        Client = 0x1000,
        Float = 0x2000,
        Document = 0x4000,
        Middle = 0x8000,
        AtPrimaryEditor = 0x10000,
        Tabbed = 0x20000,
        All = 0x40000,
        Mdi = 0x80000,
        MDI = 0x100000,
        Down = 0x200000
    }
}
