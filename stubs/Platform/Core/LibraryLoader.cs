// Stand-in for the platform's library loader: the library projects that library manager objects
// reference are opened in the engine as library projects (once per file) and stay open; a
// temporary library is opened read-only and closed again. Libraries are not compiled (there is
// no compiler), so what the loader tells the compiler about libraries per application is not
// kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    [TypeGuid("{5E0B61A7-0C84-4A8E-A7F6-2B0C8F3D9E14}")]
    [SystemInterface("PELTELOR.ElreVia.Core.LibraryLoader")]
    public class LibraryLoader : ILibraryLoader
    {
        readonly Dictionary<string, IProject> _libraries = new Dictionary<string, IProject>(StringComparer.OrdinalIgnoreCase);

        public static bool IsCompiledLibrary(string stPath)
        {
            string stExtension = Path.GetExtension(stPath ?? string.Empty);
            return string.Equals(stExtension, ".compiled-library", StringComparison.OrdinalIgnoreCase)
                || string.Equals(stExtension, ".compiled-library-ge33", StringComparison.OrdinalIgnoreCase);
        }

        static Guid[] LibraryAttributes(string stPath)
        {
            return new[] { IsCompiledLibrary(stPath) ? ProjectAttributes.CompiledLibrary : ProjectAttributes.Library, ProjectAttributes.ReadOnly };
        }

        /// <summary>The library project of the file, opened once; null when it cannot be opened.</summary>
        IProject Load(string stPath, out Exception error)
        {
            error = null;
            string stFullPath = Path.GetFullPath(stPath);
            IProject project;
            if (_libraries.TryGetValue(stFullPath, out project) && SystemInstances.Engine.Projects.GetProjectByHandle(project.Handle) == project)
                return project;
            try
            {
                project = SystemInstances.Engine.Projects.OpenProject(stFullPath, LibraryAttributes(stFullPath));
                _libraries[stFullPath] = project;
                return project;
            }
            catch (Exception e)
            {
                error = e;
                return null;
            }
        }

        /// <summary>Null when the library is loaded, else why not.</summary>
        public Exception TryLoadLibrary(IManagedLibrary library, string stPath, object context, bool bSystem)
        {
            return TryLoadLibrary(stPath);
        }

        public Exception TryLoadLibrary(string stPath, Guid projectConverterFactoryGuid)
        {
            return TryLoadLibrary(stPath);
        }

        public Exception TryLoadLibrary(string stPath)
        {
            Exception error;
            Load(stPath, out error);
            return error;
        }

        /// <summary>Opens the library read-only for a while; its id is the project's.</summary>
        public string LoadTemporaryLibrary(IManagedLibrary library, string stPath, out IFileReference fileReference)
        {
            fileReference = null;
            return SystemInstances.Engine.Projects.OpenProject(stPath, LibraryAttributes(stPath)).Id;
        }

        public void UnloadTemporaryLibrary(string stLibraryId)
        {
            IProject project = SystemInstances.Engine.Projects.Projects.FirstOrDefault(p => p.Id == stLibraryId);
            if (project != null && !_libraries.ContainsValue(project))
                project.Close();
        }

        /// <summary>The libraries that the library of the file references: the items of its top-level library manager.</summary>
        public ILibManItem[] GetDependencies(ILibraryResolutionContext ctx, string stPath, int nRootLibManProjectHandle, Guid rootLibManObjectGuid)
        {
            Exception error;
            IProject project = Load(stPath, out error);
            if (project == null)
                return new ILibManItem[0];
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            foreach (Guid objectGuid in objectMgr.GetAllObjects(project.Handle))
            {
                IMetaObjectStub stub = objectMgr.GetMetaObjectStub(project.Handle, objectGuid);
                if (stub.ParentObjectGuid == Guid.Empty && typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                    return ((ILibManObject)objectMgr.GetObjectToRead(project.Handle, objectGuid).Object).GetAllLibraries(false);
            }
            return new ILibManItem[0];
        }

        public void UpdateLibrariesPerApplication(ILibraryResolutionContext ctx, ILibManObject8 libManObject)
        {
        }

        /// <summary>"Title, Version (Company)" in its parts; false without a version.</summary>
        public bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany)
        {
            stTitle = stVersion = stCompany = null;
            int nComma = stDisplayName == null ? -1 : stDisplayName.IndexOf(',');
            if (nComma < 0)
                return false;
            stTitle = stDisplayName.Substring(0, nComma).Trim();
            string stRest = stDisplayName.Substring(nComma + 1);
            int nOpen = stRest.IndexOf('(');
            stVersion = (nOpen < 0 ? stRest : stRest.Substring(0, nOpen)).Trim();
            if (nOpen >= 0)
            {
                int nClose = stRest.IndexOf(')', nOpen);
                stCompany = (nClose < 0 ? stRest.Substring(nOpen + 1) : stRest.Substring(nOpen + 1, nClose - nOpen - 1)).Trim();
            }
            return stVersion.Length > 0;
        }

        public IFileReference GetFileReference(string stFileName)
        {
            throw new NotImplementedException();
        }

        public void LoadSystemLibrary(string strLibrary, int iProjectHandle, Guid empty)
        {
            throw new NotImplementedException();
        }
    }
}
