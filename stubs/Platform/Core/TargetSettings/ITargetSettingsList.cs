// Stand-in for the platform's target settings: the target settings of the devices.
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsList : ISettings
    {
    }
}
