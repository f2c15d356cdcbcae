// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface ITable
    {
        event System.EventHandler ItemChanged;

        string[] GetIdList();

        void DeleteLanguage(System.Globalization.CultureInfo currentinfo);

        void DeleteString(string id, System.Globalization.CultureInfo arg1);

        void SetLocalizedString(string id, System.Globalization.CultureInfo key, string value);

        void SetNeutralString(string id, string value);

        System.Globalization.CultureInfo[] GetDefinedLanguages();

        void DeleteEntry(string stOldId);

        string GetNeutralString(string stOldId);

        System.Collections.Generic.Dictionary<System.Globalization.CultureInfo, string> GetLocalizations(string stOldId);

        string GetLocalizedString(string oldId, System.Globalization.CultureInfo cultureInfo);

        System.Collections.Generic.Dictionary<string, string> GetStringByCulture(System.Globalization.CultureInfo culture);
    }
}
