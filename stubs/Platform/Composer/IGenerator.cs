// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IGenerator
    {
        bool Do(PELTELOR.ElreVia.Utilities.IGeneratorArgs args, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IModuleInstance> toplevel, ref PELTELOR.ElreVia.Core.Objects.IGenericObject storedData, out PELTELOR.ElreVia.Core.Objects.ICleanupAction cleanup);

        bool Check(PELTELOR.ElreVia.Utilities.IGeneratorArgs genArgs, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IModuleInstance> arg1, PELTELOR.ElreVia.Core.Objects.IGenericObject storedData);
    }
}
