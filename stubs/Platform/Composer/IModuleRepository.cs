// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleRepository
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Composer.IModule> AllModules { get; }

        PELTELOR.ElreVia.Composer.IModule Find(string stModulePath);

        PELTELOR.ElreVia.Utilities.IMDecl FindDecl(int nProj, string stModuleName);
    }
}
