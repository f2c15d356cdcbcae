// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Controls
{
    public interface IVisualTargetFont2 : IVisualTargetFont
    {
        string WindowsMatchingFontNameBlack { get; }

        string WindowsMatchingFontNameMedium { get; }

        string WindowsMatchingFontNameLight { get; }
    }
}
