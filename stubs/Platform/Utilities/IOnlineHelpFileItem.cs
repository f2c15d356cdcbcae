// Stand-in for the platform (declared from what its callers use).
using System.Globalization;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IOnlineHelpFileItem
    {
        CultureInfo Culture { get; }
    }
}
