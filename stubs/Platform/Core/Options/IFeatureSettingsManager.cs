// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Options
{
    public interface IFeatureSettingsManager
    {
        bool GetFeatureSettingValue(string arg0, string arg1, bool arg2);
    }
}
