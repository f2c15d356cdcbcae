// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualTargetFonts
    {
        IVisualTargetFont[] TargetFonts { get; }
    }
}
