// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public class LibraryLoader
    {
        public static bool IsCompiledLibrary(string path)
        {
            throw new NotImplementedException();
        }
        public Exception TryLoadLibrary(IManagedLibrary effectiveResolution, string stPath, object arg2, bool arg3)
        {
            throw new NotImplementedException();
        }

        public Exception TryLoadLibrary(string stPath, Guid projectConverterFactoryGuid)
        {
            throw new NotImplementedException();
        }

        public bool ParseDisplayName(string displayName, out string title, out string version, out string vendor)
        {
            throw new NotImplementedException();
        }

        public void UpdateLibrariesPerApplication(ILibraryResolutionContext ctx, ILibManObject8 arg1)
        {
            throw new NotImplementedException();
        }

        public Exception TryLoadLibrary(string stPath)
        {
            throw new NotImplementedException();
        }

        public ILibManItem[] GetDependencies(ILibraryResolutionContext ctx, string stResolution, int nRootLibManProjectHandle, Guid rootLibManObjectGuid)
        {
            throw new NotImplementedException();
        }

        public IFileReference GetFileReference(string stFileName)
        {
            throw new NotImplementedException();
        }

        public void UnloadTemporaryLibrary(string id2)
        {
            throw new NotImplementedException();
        }

        public string LoadTemporaryLibrary(IManagedLibrary newerLibrary, string stPath, out IFileReference dummy)
        {
            throw new NotImplementedException();
        }

        public void LoadSystemLibrary(string strLibrary, int iProjectHandle, Guid empty)
        {
            throw new NotImplementedException();
        }
    }
}
