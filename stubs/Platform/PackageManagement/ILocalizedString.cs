// Stand-in for the platform (declared from what its callers use).
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface ILocalizedString
    {
        CultureInfo[] DefinedCultures { get; }

        string NeutralString { get; }

        string LocalizedString { get; }

        string GetLocalizedString(CultureInfo culture);
    }
}
