// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager11 : IManagedLibraryManager10
    {
        string GetFilePath(IManagedLibrary library, bool bCompiled);

        IManagedLibrary InstallLibrary(IManagedLibraryRepository repository, string stPath, QueryOverwriteDelegate queryOverwriteCallback);
    }
}
