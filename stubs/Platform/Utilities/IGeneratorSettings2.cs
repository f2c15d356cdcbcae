// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IGeneratorSettings2 : PELTELOR.ElreVia.Composer.IGeneratorSettings
    {
        byte[] GetGeneratorSettingsHashCode();
    }
}
