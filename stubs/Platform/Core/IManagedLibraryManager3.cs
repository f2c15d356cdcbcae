// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager3 : IManagedLibraryManager2
    {
        void SavePrimaryProjectAsCompiledLibrary(string stLibCompiled);

        void SavePrimaryProjectAsCompiledLibrary(string stLibCompiled, PELTELOR.ElreVia.Core.Components.Profile profile, object arg2, System.Security.Cryptography.RSA strongName);

        System.Security.Cryptography.RSA LoadStrongNameFile(string strongNameFilePath);
    }
}
