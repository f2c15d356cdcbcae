// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>How an alarm of a class shows in one state.</summary>
    public interface IDisplayOptions
    {
        string FontName { get; }

        float FontSize { get; }

        FontStyle Style { get; }

        Color FontColor { get; }

        IBackgroundColor BackgroundColor { get; }

        string BitmapID { get; }

        bool Transparent { get; }

        ITransparentColor TransparentColor { get; }
    }
}
