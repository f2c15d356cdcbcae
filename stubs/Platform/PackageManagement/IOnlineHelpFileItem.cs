// Stand-in for the platform (declared from what its callers use).
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IOnlineHelpFileItem
    {
        CultureInfo Culture { get; }
    }
}
