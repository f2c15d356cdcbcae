// Stand-in for the platform's library loader: the library projects that library manager objects
// reference are opened in the engine as library projects (once per file) and stay open until no
// project is primary any more; a temporary library is opened read-only and closed again. Libraries are not compiled (there is
// no compiler), so what the loader tells the compiler about libraries per application is not
// kept. The libraries an application (or, for Guid.Empty, the project) references are the items
// of its library manager; a system library is added to it as an item marked so, and loaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Properties;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    [TypeGuid("{5E0B61A7-0C84-4A8E-A7F6-2B0C8F3D9E14}")]
    [SystemInterface("PELTELOR.ElreVia.Core.LibraryLoader")]
    public class LibraryLoader : ILibraryLoader15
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

        bool _bListening;

        /// <summary>When no project is primary any more, the libraries it loaded are closed.</summary>
        void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject != null)
                return;
            foreach (IProject project in _libraries.Values.ToArray())
            {
                if (SystemInstances.Engine.Projects.GetProjectByHandle(project.Handle) == project)
                    project.Close();
            }
            _libraries.Clear();
        }

        /// <summary>The library project of the file, opened once; null when it cannot be opened.</summary>
        IProject Load(string stPath, out Exception error)
        {
            if (!_bListening)
            {
                SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
                _bListening = true;
            }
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

        /// <summary>Null when the library is loaded (its project's id is the library's display name), else why not.</summary>
        public Exception TryLoadLibrary(IManagedLibrary library, string stPath, object context, bool bSystem)
        {
            Exception error;
            IProject project = Load(stPath, out error);
            if (project != null && library != null)
                project.Id = library.DisplayName;
            return error;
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

        /// <summary>Opens the library read-only for a while; its id is the library's display name (else the project's).</summary>
        public string LoadTemporaryLibrary(IManagedLibrary library, string stPath, out IFileReference fileReference)
        {
            fileReference = null;
            IProject project = SystemInstances.Engine.Projects.OpenProject(stPath, LibraryAttributes(stPath));
            if (library != null)
                project.Id = library.DisplayName;
            return project.Id;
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

        /// <summary>The file of a loaded library: its path, time of change and library project.</summary>
        class FileReference : IFileReference
        {
            readonly LibraryLoader _loader;
            readonly string _stPath;

            public FileReference(LibraryLoader loader, string stPath)
            {
                _loader = loader;
                _stPath = Path.GetFullPath(stPath);
                Update();
            }

            public string RelativePath
            {
                get { return Path.GetFileName(_stPath); }
            }

            public DateTime LastModification { get; private set; }

            public int ProjectHandle
            {
                get { return _loader.GetProjectHandle(_stPath); }
            }

            public void Update()
            {
                LastModification = File.Exists(_stPath) ? File.GetLastWriteTimeUtc(_stPath) : DateTime.MinValue;
            }

            public string GetAbsolutePath(bool bResolve)
            {
                return _stPath;
            }

            public byte[] GetPhysicalData()
            {
                return File.ReadAllBytes(_stPath);
            }
        }

        public IFileReference GetFileReference(string stFileName)
        {
            return new FileReference(this, stFileName);
        }

        /// <summary>The library manager object below the application (below no object for Guid.Empty); Guid.Empty when none stands there.</summary>
        static Guid LibraryManagerOf(int nProjectHandle, Guid applicationGuid)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            IEnumerable<Guid> children = applicationGuid == Guid.Empty
                ? objectMgr.GetAllObjects(nProjectHandle).Where(g => objectMgr.GetMetaObjectStub(nProjectHandle, g).ParentObjectGuid == Guid.Empty)
                : objectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid).SubObjectGuids;
            return children.FirstOrDefault(g => typeof(ILibManObject).IsAssignableFrom(objectMgr.GetMetaObjectStub(nProjectHandle, g).ObjectType));
        }

        /// <summary>
        /// Adds the installed library of that display name to the library manager of the
        /// application as a system library and loads it; refused when the library is not installed
        /// or no library manager stands below the application.
        /// </summary>
        public void LoadSystemLibrary(string strLibrary, int iProjectHandle, Guid applicationGuid)
        {
            IManagedLibraryManager manager = ComponentManager.Singleton.GetSystemInstance<IManagedLibraryManager>();
            IManagedLibraryRepository repository;
            IManagedLibrary library = manager.FindLibrary(strLibrary, out repository);
            if (library == null)
                throw new ArgumentException("The library " + strLibrary + " is not installed.");
            Guid libraryManager = LibraryManagerOf(iProjectHandle, applicationGuid);
            if (libraryManager == Guid.Empty)
                throw new InvalidOperationException("No library manager stands below the application to take the library " + strLibrary + ".");
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(iProjectHandle, libraryManager);
            try
            {
                ILibManObject libMan = (ILibManObject)mo.Object;
                ILibManItem item = libMan.CreateManagedLibManItem(library);
                if (item is IExtendedLibManItemAttributes2)
                    ((IExtendedLibManItemAttributes2)item).SystemLibrary = true;
                libMan.Add(item);
            }
            finally
            {
                SystemInstances.ObjectMgr.SetObject(mo, true, null);
            }
            Exception error = TryLoadLibrary(library, manager.GetFilePath(library), null, true);
            if (error != null)
                throw error;
        }

        /// <summary>Removes the library of that display name from the library manager of the application.</summary>
        public void UnloadSystemLibrary(object name, object projectHandle, object parentObjectGuid)
        {
            int nProjectHandle = Convert.ToInt32(projectHandle);
            Guid libraryManager = LibraryManagerOf(nProjectHandle, (Guid)parentObjectGuid);
            if (libraryManager == Guid.Empty)
                return;
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, libraryManager);
            try
            {
                ILibManObject libMan = (ILibManObject)mo.Object;
                foreach (ILibManItem item in libMan.GetAllLibraries(false).Where(i => string.Equals(i.Name, Convert.ToString(name), StringComparison.OrdinalIgnoreCase)).ToArray())
                    libMan.Remove(item);
            }
            finally
            {
                SystemInstances.ObjectMgr.SetObject(mo, true, null);
            }
        }

        /// <summary>
        /// The display names of the libraries in the library manager of the application (of the
        /// project for Guid.Empty); with a title (and a company) only those of that title (and company).
        /// </summary>
        string[] ReferencedLibraries(int nProjectHandle, Guid applicationGuid, string stTitle, string stCompany)
        {
            Guid libraryManager = LibraryManagerOf(nProjectHandle, applicationGuid);
            if (libraryManager == Guid.Empty)
                return new string[0];
            var libMan = (ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, libraryManager).Object;
            return libMan.GetAllLibraries(false).Select(i => i.Name).Where(stName =>
            {
                string stItemTitle, stVersion, stItemCompany;
                ParseDisplayName(stName, out stItemTitle, out stVersion, out stItemCompany);
                return (string.IsNullOrEmpty(stTitle) || string.Equals(stItemTitle, stTitle, StringComparison.OrdinalIgnoreCase))
                    && (string.IsNullOrEmpty(stCompany) || string.Equals(stItemCompany, stCompany, StringComparison.OrdinalIgnoreCase));
            }).ToArray();
        }

        /// <summary>The resolution context of one pass (the library manager keeps its own where it needs one).</summary>
        class ResolutionContext : ILibraryResolutionContext
        {
        }

        public ILibraryResolutionContext CreateResolutionContext()
        {
            return new ResolutionContext();
        }

        /// <summary>The handle of the library project of the file, loaded if need be; -1 when it cannot be opened.</summary>
        public int GetProjectHandle(string stLibraryPath)
        {
            Exception error;
            IProject project = Load(stLibraryPath, out error);
            return project == null ? -1 : project.Handle;
        }

        /// <summary>The placeholder resolution of the library manager (part 072).</summary>
        public Guid DefaultPlaceholderResolverTypeGuid
        {
            get { return new Guid("{b303f5ce-75ff-4668-a777-7da8debb449c}"); }
        }

        public event EventHandler<LibrarySetChangedEventArgs> LibrarySetChanged;

        string[] ILibraryLoader14.GetReferencedLibraries(int nProjectHandle, Guid applicationGuid, string stName, string stCompany)
        {
            return ReferencedLibraries(nProjectHandle, applicationGuid, stName, stCompany);
        }

        /// <summary>Loads the library of the library manager by its display name (which libraries the application references is not kept).</summary>
        void ILibraryLoader14.LoadLibrary(string stLibrary, int nProjectHandle, Guid applicationGuid, bool bAdaptVersion)
        {
            IManagedLibraryManager manager = ComponentManager.Singleton.GetSystemInstance<IManagedLibraryManager>();
            IManagedLibraryRepository repository;
            IManagedLibrary library = manager.FindLibrary(stLibrary, out repository);
            if (library == null)
                throw new ArgumentException("The library " + stLibrary + " is not installed.");
            Exception error = TryLoadLibrary(library, manager.GetFilePath(library), null, false);
            if (error != null)
                throw error;
        }

        public IEnumerable<string> GetReferencedLibraries(object handle, Guid applicationGuid, object arg2, object arg3)
        {
            return ReferencedLibraries(Convert.ToInt32(handle), applicationGuid, arg2 as string, arg3 as string);
        }

        public IEnumerable<string> GetReferencedLibraries(int nProjectHandle, Guid applicationGuid, object arg2, object arg3)
        {
            return ReferencedLibraries(nProjectHandle, applicationGuid, arg2 as string, arg3 as string);
        }

        public string[] GetReferencedLibraries(int nProjectHandle, Guid applicationGuid, object arg2, object arg3, bool arg4, bool arg5)
        {
            return ReferencedLibraries(nProjectHandle, applicationGuid, arg2 as string, arg3 as string);
        }

        public IEnumerable<string> GetReferencedLibraries(int nProjectHandle, Guid applicationGuid, string arg2, string arg3, bool arg4, bool arg5)
        {
            return ReferencedLibraries(nProjectHandle, applicationGuid, arg2, arg3);
        }

        public bool ParseDisplayName(object displayName, out string stTitle, out string stVersion, out string stCompany)
        {
            return ParseDisplayName((string)displayName, out stTitle, out stVersion, out stCompany);
        }

        void ILibraryLoader6.LoadPlaceholderLibrary(string stPlaceholderToLoad, string stDefaultDisplayNameToLoad, int nProjectHandle, Guid appGuid, Guid empty, bool arg5)
        {
            throw new NotImplementedException();
        }

        public string LoadPlaceholderLibrary(string stPlaceholder, string stName, int nProjectHandle, Guid parentAppObject, Guid empty, bool arg5)
        {
            throw new NotImplementedException();
        }

        public string LoadSystemPlaceholderLibrary(string arg0, string stLibraryId, object projectHandle, object objectGuid, Guid placeholderResolutionTypeGuid, bool arg5)
        {
            throw new NotImplementedException();
        }

        public void UnloadSystemPlaceholderLibrary(string stPlaceholder, object projectHandle, Guid objectGuid, Guid empty)
        {
            throw new NotImplementedException();
        }

        public void ResolvePlaceholderLibrary(int nProjectHandle, Guid appGuid, string lib, string opt, bool arg4, object defaultPlaceholderResolverTypeGuid, out string libProjectPath, out bool bChanged)
        {
            throw new NotImplementedException();
        }

        /// <summary>Resolving the libraries of an application is telling the compiler about them: not kept here.</summary>
        public void ResolveAllLibraries(int nProjectHandle, Guid applicationGuid)
        {
        }

        public void ResolveUnboundPlaceholdersRecursively(object projectHandle, object objectGuid, object lmi, List<string> placeholders)
        {
            throw new NotImplementedException();
        }

        public object ResolvePlaceholderLibrary(int projectHandle, object arg1, string placeholder, object arg3, bool arg4, object defaultPlaceholderResolverTypeGuid, out string redirection, out bool error)
        {
            throw new NotImplementedException();
        }
    }
}
