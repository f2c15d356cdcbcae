// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TargetSettings
{
    public enum TargetSettingAccess
    {
        Forced,
        Disabled
    }
}
