// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IOEMCustomization
    {
        bool GetBoolValue(string arg0, string gENERAL_PROPERTY_SUPPORT);

        bool HasValue(string sERCOSIIISECTION, string gENERAL_PROPERTY_SUPPORT);

        string GetStringValue(string arg0, string arg1);

        object GetValue(string sERCOSIIISECTION, string stKey);
        string ProductPathComponent { get; }

        int? GetIntValue(string arg0, string arg1);
    }
}
