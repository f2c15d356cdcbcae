// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionKey
    {
        string[] ValueNames { get; }

        string[] SubKeyNames { get; }

        string Name { get; }

        PELTELOR.ElreVia.Core.Options.IOptionKey ParentKey { get; }

        object this[string stValue] { get; set; }

        bool HasValue(string vIEW_INFO_TABLE, System.Type arg1);

        PELTELOR.ElreVia.Core.Options.IOptionKey CreateSubKey(string stProfile);

        PELTELOR.ElreVia.Core.Options.IOptionKey OpenSubKey(string stProfile);

        bool HasSubKey(string stProfile);

        void DeleteValue(string mENU_STRUCTURE);

        void DeleteSubKey(string subsubKey);
    }
}
