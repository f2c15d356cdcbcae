// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IRegisterSetting
    {
        int GetIntValue(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings deviceSettings);
    }
}
