// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IOnlineHelpFileItem
    {
        System.Globalization.CultureInfo Culture { get; }
    }
}
