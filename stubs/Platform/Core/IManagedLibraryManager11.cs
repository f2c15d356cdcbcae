// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager11 : IManagedLibraryManager10
    {

        string GetFilePath(IManagedLibrary managedLibrary, bool arg1);

        IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stLibraryDestination, object queryOverwrite);
    }
}
