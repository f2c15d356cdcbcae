// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader
    {
        Exception TryLoadLibrary(IManagedLibrary effectiveResolution, string stPath, object arg2, bool arg3);

        void UpdateLibrariesPerApplication(ILibraryResolutionContext ctx, ILibManObject8 arg1);

        Exception TryLoadLibrary(string stPath, Guid projectConverterFactoryGuid);

        Exception TryLoadLibrary(string stPath);

        void UnloadTemporaryLibrary(string stLibraryId);

        string LoadTemporaryLibrary(IManagedLibrary library, string file, out IFileReference fr);

        ILibManItem[] GetDependencies(ILibraryResolutionContext ctx, string stResolution, int nRootLibManProjectHandle, Guid rootLibManObjectGuid);

        IFileReference GetFileReference(string stFileName);
    }
}
