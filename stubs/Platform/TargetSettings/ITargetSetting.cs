// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TargetSettings
{
    public interface ITargetSetting
    {
        object DefaultValue { get; }
    }
}
