// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TargetSettings
{
    public interface ITargetSection
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.TargetSettings.ITargetSetting> Settings { get; }

        string Name { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.TargetSettings.ITargetSection> SubSections { get; }
    }
}
