// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IOEMCustomization
    {
        bool GetBoolValue(string section, string key);

        bool HasValue(string section, string key);

        string GetStringValue(string section, string key);

        object GetValue(string section, string stKey);
        string ProductPathComponent { get; }

        int? GetIntValue(string section, string key);
    }
}
