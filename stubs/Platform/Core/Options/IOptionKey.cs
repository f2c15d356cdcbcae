// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Options
{
    public interface IOptionKey
    {
        string[] ValueNames { get; }

        string[] SubKeyNames { get; }

        string Name { get; }

        IOptionKey ParentKey { get; }

        object this[string stValue] { get; set; }

        bool HasValue(string valueName, Type type);

        IOptionKey CreateSubKey(string stProfile);

        IOptionKey OpenSubKey(string stProfile);

        bool HasSubKey(string stProfile);

        void DeleteValue(string valueName);

        void DeleteSubKey(string subsubKey);
    }
}
