// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModifiable : PELTELOR.ElreVia.PackageManagement.ITable
    {
        string[] GetIdList();

        void SetNeutralString(string id, string arg1);

        void SetLocalizedString(string id, System.Globalization.CultureInfo ci, string value);

        string GetLocalizedString(string arg0, System.Globalization.CultureInfo ci);

        void DeleteEntry(string stId);

        System.Collections.Generic.Dictionary<System.Globalization.CultureInfo, string> GetLocalizations(string stId);

        string GetNeutralString(string stId);
    }
}
