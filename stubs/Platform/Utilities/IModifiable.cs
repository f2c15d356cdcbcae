// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModifiable : ITable
    {
        string[] GetIdList();

        void SetNeutralString(string id, string arg1);

        void SetLocalizedString(string id, CultureInfo ci, string value);

        string GetLocalizedString(string arg0, CultureInfo ci);

        void DeleteEntry(string stId);

        Dictionary<CultureInfo, string> GetLocalizations(string stId);

        string GetNeutralString(string stId);
    }
}
