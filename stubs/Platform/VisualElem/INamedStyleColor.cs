// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface INamedStyleColor
    {
        string CanonicalName { get; }

        System.Drawing.Color OriginalColor { get; }

        object FallbackValue { get; }
    }
}
