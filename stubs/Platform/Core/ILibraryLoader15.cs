// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader15 : PELTELOR.ElreVia.Core.ILibraryLoader14
    {
        object DefaultPlaceholderResolverTypeGuid { get; }

        void ResolveUnboundPlaceholdersRecursively(object projectHandle, object objectGuid, object lmi, System.Collections.Generic.List<string> arg3);

        object ResolvePlaceholderLibrary(int projectHandle, object arg1, string placeholder, object arg3, bool arg4, object defaultPlaceholderResolverTypeGuid, out string redirection, out bool error);

        void UnloadTemporaryLibrary(string stLibraryId);

        string LoadTemporaryLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibrary library, string file, out PELTELOR.ElreVia.Core.External.IFileReference fr);
    }
}
