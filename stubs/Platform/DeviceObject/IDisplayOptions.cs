// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDisplayOptions
    {
        PELTELOR.ElreVia.DeviceObject.ITransparentColor TransparentColor { get; }

        bool Transparent { get; }

        string BitmapID { get; }

        PELTELOR.ElreVia.DeviceObject.IBackgroundColor BackgroundColor { get; }

        PELTELOR.ElreVia.DeviceObject.IFontColor FontColor { get; }

        object Style { get; }

        object FontSize { get; }

        string FontName { get; }
    }
}
