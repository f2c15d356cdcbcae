// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public enum VisualElementType
    {
        Rectangular,
        Polygonal,
        Pie,
        Nested,

        /// <summary>The repository's names (from an element's 'ElementType' attribute) of the kinds above.</summary>
        Rectangle = Rectangular,
        Frame = Nested,
        Polygon = Polygonal
    }
}
