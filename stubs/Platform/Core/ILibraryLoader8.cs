// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader8 : ILibraryLoader7
    {
        bool ParseDisplayName(object displayName, out string stTitle, out string stVersion, out string stCompany);

        string[] GetReferencedLibraries(int prjHandle, Guid appGuid, object arg2, object arg3, bool arg4, bool arg5);
    }
}
