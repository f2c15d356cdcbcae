// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Properties;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader12 : ILibraryLoader11
    {
        Guid DefaultPlaceholderResolverTypeGuid { get; }

        string LoadSystemPlaceholderLibrary(string arg0, string stLibraryId, object projectHandle, object objectGuid, Guid placeholderResolutionTypeGuid, bool arg5);

        string LoadPlaceholderLibrary(string cmpSchedulePlacholder, string name, int nProjectHandle, Guid parentAppObject, Guid empty, bool arg5);

        void UnloadSystemPlaceholderLibrary(string cmpSchedulePlacholder, object projectHandle, Guid objectGuid, Guid empty);

        void ResolvePlaceholderLibrary(int nProjectHandle, Guid appGuid, string lib, string opt, bool arg4, object defaultPlaceholderResolverTypeGuid, out string libProjectPath, out bool bChanged);
    }
}
