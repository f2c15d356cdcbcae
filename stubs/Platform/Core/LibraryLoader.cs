// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LibraryLoader
    {
        public static bool IsCompiledLibrary(string path)
        {
            throw new System.NotImplementedException();
        }
        public System.Exception TryLoadLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibrary effectiveResolution, string stPath, object arg2, bool arg3)
        {
            throw new System.NotImplementedException();
        }

        public System.Exception TryLoadLibrary(string stPath, System.Guid projectConverterFactoryGuid)
        {
            throw new System.NotImplementedException();
        }

        public bool ParseDisplayName(string displayName, out string title, out string version, out string vendor)
        {
            throw new System.NotImplementedException();
        }

        public void UpdateLibrariesPerApplication(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx, PELTELOR.ElreVia.LibManObject.ILibManObject8 arg1)
        {
            throw new System.NotImplementedException();
        }

        public System.Exception TryLoadLibrary(string stPath)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.LibManObject.ILibManItem[] GetDependencies(PELTELOR.ElreVia.Core.ILibraryResolutionContext ctx, string stResolution, int nRootLibManProjectHandle, System.Guid rootLibManObjectGuid)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.External.IFileReference GetFileReference(string stFileName)
        {
            throw new System.NotImplementedException();
        }

        public void UnloadTemporaryLibrary(string id2)
        {
            throw new System.NotImplementedException();
        }

        public string LoadTemporaryLibrary(PELTELOR.ElreVia.LibManObject.IManagedLibrary newerLibrary, string stPath, out PELTELOR.ElreVia.Core.External.IFileReference dummy)
        {
            throw new System.NotImplementedException();
        }

        public void LoadSystemLibrary(string strLibrary, int iProjectHandle, System.Guid empty)
        {
            throw new System.NotImplementedException();
        }
    }
}
