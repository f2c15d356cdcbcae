// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IBackgroundSettings
    {
        bool UseBackgroundColor { get; set; }

        bool UseBackgroundBitmap { get; set; }

        int BackgroundColor { get; set; }

        string BackgroundBitmapId { get; set; }
    }
}
