// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader
    {
        System.Exception TryLoadLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibrary effectiveResolution, string stPath, object arg2, bool arg3);

        void UpdateLibrariesPerApplication(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx, PELTELOR.ElreVia.LibManObject.ILibManObject8 arg1);

        System.Exception TryLoadLibrary(string stPath, System.Guid projectConverterFactoryGuid);

        System.Exception TryLoadLibrary(string stPath);

        void UnloadTemporaryLibrary(string stLibraryId);

        string LoadTemporaryLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibrary library, string file, out PELTELOR.ElreVia.Core.External.IFileReference fr);

        PELTELOR.ElreVia.LibManObject.ILibManItem[] GetDependencies(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx, string stResolution, int nRootLibManProjectHandle, System.Guid rootLibManObjectGuid);

        PELTELOR.ElreVia.Core.External.IFileReference GetFileReference(string stFileName);
    }
}
