// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleRepository2 : PELTELOR.ElreVia.Composer.IModuleRepository
    {
        System.Collections.Generic.IList<string> AllModulePathes { get; }
    }
}
