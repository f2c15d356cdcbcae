// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IGeneratorFactory
    {
        System.Guid[] DependsOn { get; }

        System.Guid Guid { get; }

        string DisplayName { get; }

        string DisplayDescription { get; }

        PELTELOR.ElreVia.Composer.IGenerator Create();

        PELTELOR.ElreVia.Composer.IGeneratorSettingsEditor CreateSettingsEditor();

        PELTELOR.ElreVia.Composer.IGeneratorSettings CreateDefaultSettings();
    }
}
