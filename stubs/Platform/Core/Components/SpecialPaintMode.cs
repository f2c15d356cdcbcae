// Stand-in for the platform (declared from what its callers use): flags of an element's own
// painting, which 113's renderer tests bit by bit (Pre, Clear, Post); NormalPaint is none of them.
namespace PELTELOR.ElreVia.Core.Components
{
    [System.Flags]
    public enum SpecialPaintMode
    {
        None = 0,
        Pre = 1,
        Clear = 2,
        Post = 4,
        AfterEditorPaint = 8,
        Always = 16,
        NormalPaint = None
    }
}
