// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualTargetFont
    {
        string WindowsMatchingFontName { get; }

        string FontName { get; }

        string Styles { get; }

        string Sizes { get; }
    }
}
