// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface ILocalizedString
    {
        System.Globalization.CultureInfo[] DefinedCultures { get; }

        string NeutralString { get; }

        string LocalizedString { get; }

        string GetLocalizedString(System.Globalization.CultureInfo culture);
    }
}
