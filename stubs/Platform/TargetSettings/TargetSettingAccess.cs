// Stand-in for the platform: how a target setting may be changed in a project. Its default value is
// the plain one: the project may set its own value.
namespace PELTELOR.ElreVia.TargetSettings
{
    public enum TargetSettingAccess
    {
        Default,
        Forced,
        Disabled
    }
}
