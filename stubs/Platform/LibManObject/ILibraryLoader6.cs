// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibraryLoader6 : ILibraryLoader5
    {
        void LoadPlaceholderLibrary(string stPlaceholderToLoad, string stDefaultDisplayNameToLoad, int iProjectHandle_, Guid appGuid, Guid empty, bool arg5);

        void LoadSystemLibrary(string stDefaultDisplayNameToLoad, int nProjectHandle, Guid gdApplication);

        IEnumerable<string> GetReferencedLibraries(int nProjectHandle, Guid gdApplication, object arg2, object arg3);

        void UnloadSystemLibrary(object name, object projectHandle, object parentObjectGuid);

        void UnloadSystemPlaceholderLibrary(string stPlaceholder, object projectHandle, Guid objectGuid, Guid empty);
    }
}
