// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface ITable
    {
        event ItemChangedEventHandler ItemChanged;

        string[] GetIdList();

        void DeleteLanguage(CultureInfo currentinfo);

        void DeleteString(string id, CultureInfo arg1);

        void SetLocalizedString(string id, CultureInfo key, string value);

        void SetNeutralString(string id, string value);

        CultureInfo[] GetDefinedLanguages();

        void DeleteEntry(string stOldId);

        string GetNeutralString(string stOldId);

        Dictionary<CultureInfo, string> GetLocalizations(string stOldId);

        string GetLocalizedString(string oldId, CultureInfo cultureInfo);

        Dictionary<string, string> GetStringByCulture(CultureInfo culture);
    }
}
