// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager3 : PELTELOR.ElreVia.Core.TargetSettings.IManagedLibraryManager2
    {
        void SavePrimaryProjectAsCompiledLibrary(string stLibCompiled);
    }
}
