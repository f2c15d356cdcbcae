// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader14 : ILibraryLoader13
    {
        string[] GetReferencedLibraries(int nProjectHandle, Guid applicationGuid, string stName, string stVersion);

        void LoadLibrary(string stLibrary, int nProjectHandle, Guid applicationGuid, bool bAdaptVersion);
    }
}
