// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public interface IVisualTargetFont2 : PELTELOR.ElreVia.VisualObject.IVisualTargetFont
    {
        string WindowsMatchingFontNameBlack { get; }

        string WindowsMatchingFontNameMedium { get; }

        string WindowsMatchingFontNameLight { get; }
    }
}
