// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader12 : PELTELOR.ElreVia.Core.Properties.ILibraryLoader11
    {
        object DefaultPlaceholderResolverTypeGuid { get; }

        bool ParseDisplayName(string libraryPath, out string stLibT, out string stCatT, out string stCompT);

        string LoadSystemPlaceholderLibrary(string arg0, string stLibraryId, object projectHandle, object objectGuid, System.Guid placeholderResolutionTypeGuid, bool arg5);

        PELTELOR.ElreVia.Core.Objects.IObject LoadPlaceholderLibrary(string cmpSchedulePlacholder, string name, int nProjectHandle, System.Guid parentAppObject, System.Guid empty, bool arg5);

        void UnloadSystemPlaceholderLibrary(string cmpSchedulePlacholder, object projectHandle, System.Guid objectGuid, System.Guid empty);

        void ResolvePlaceholderLibrary(int nProjectHandle, System.Guid appGuid, string lib, string opt, bool arg4, object defaultPlaceholderResolverTypeGuid, out string libProjectPath, out bool bChanged);
    }
}
