// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDisplayOptions
    {
        ITransparentColor TransparentColor { get; }

        bool Transparent { get; }

        string BitmapID { get; }

        IBackgroundColor BackgroundColor { get; }

        IFontColor FontColor { get; }

        object Style { get; }

        object FontSize { get; }

        string FontName { get; }
    }
}
