// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader15 : ILibraryLoader14
    {
        void ResolveAllLibraries(int nProjectHandle, System.Guid applicationGuid);

        void ResolveUnboundPlaceholdersRecursively(object projectHandle, object objectGuid, object lmi, List<string> arg3);

        object ResolvePlaceholderLibrary(int projectHandle, object arg1, string placeholder, object arg3, bool arg4, object defaultPlaceholderResolverTypeGuid, out string redirection, out bool error);
    }
}
