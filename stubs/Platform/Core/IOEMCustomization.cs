// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IOEMCustomization
    {
        bool GetBoolValue(string section, string key);

        bool HasValue(string section, string key);

        string GetStringValue(string arg0, string arg1);

        object GetValue(string section, string stKey);
        string ProductPathComponent { get; }

        int? GetIntValue(string arg0, string arg1);
    }
}
