// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryUIServices2 : ILibraryUIServices
    {
        bool ExportLibrary(IWin32Window owner, IManagedLibrary managedLibrary);
    }
}
