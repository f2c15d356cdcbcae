// Stand-in for the platform's managed library manager: one repository, the folder
// "Managed Libraries" in the component manager's root folder (as part 072's system repository
// names it); installing a library copies its file there. Serves IManagedLibraryManager where no
// part's system instance does.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManObject
{
    [TypeGuid("{0616eade-2084-42de-95e3-88cb972b2b2c}")]
    public class FolderLibraryManager : IManagedLibraryManager
    {
        class Repository : IManagedLibraryRepository
        {
            public event ManagedLibraryEventHandler Uninstalled;

            public event ManagedLibraryEventHandler Installed;

            public string Name
            {
                get { return "System"; }
            }

            public string RootFolder
            {
                get { return Path.Combine(ComponentManager.Singleton.RootFolder, "Managed Libraries"); }
            }

            public bool Editable
            {
                get { return true; }
            }
        }

        /// <summary>A library known by its file; the stand-in reads no project information from it.</summary>
        class Library : IManagedLibrary
        {
            public Library(string stPath)
            {
                Title = Path.GetFileNameWithoutExtension(stPath);
            }

            public string DisplayName
            {
                get { return Title; }
            }

            public IProjectInfoObject ProjectInfo
            {
                get { return null; }
            }

            public string Company
            {
                get { return null; }
            }

            public Version Version
            {
                get { return null; }
            }

            public string Title { get; private set; }

            public string[] Dependencies
            {
                get { return new string[0]; }
            }
        }

        readonly IManagedLibraryRepository[] _repositories = { new Repository() };

        public IEnumerable<IManagedLibraryRepository> GetAllRepositories()
        {
            return _repositories;
        }

        public int RepositoryCount
        {
            get { return _repositories.Length; }
        }

        /// <summary>Copies the library file into the repository's folder; a file there already is replaced only when overwriting.</summary>
        public IManagedLibrary InstallLibrary(IManagedLibraryRepository sourceLibRepo, string libPath, bool bOverwrite)
        {
            Directory.CreateDirectory(sourceLibRepo.RootFolder);
            string stTarget = Path.Combine(sourceLibRepo.RootFolder, Path.GetFileName(libPath));
            File.Copy(libPath, stTarget, bOverwrite);
            return new Library(stTarget);
        }

        public IManagedLibrary FindLibrary(string reqLib, out IManagedLibraryRepository rep)
        {
            throw new NotImplementedException();
        }

        public IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository libRepo)
        {
            throw new NotImplementedException();
        }

        public string GetFilePath(IManagedLibrary lib)
        {
            throw new NotImplementedException();
        }

        public bool CheckConsistency(string stRootFolder, out string[] errorMessages)
        {
            throw new NotImplementedException();
        }

        public void RemoveRepository(IManagedLibraryRepository sourceLibRepo, bool bDestroy)
        {
            throw new NotImplementedException();
        }

        public IManagedLibrary GetLibrary(IManagedLibraryRepository sourceLibRepo, string lib)
        {
            throw new NotImplementedException();
        }

        public IManagedLibraryRepository InsertRepository(int repositoryCount, string stSourceRepoPath, string stName)
        {
            throw new NotImplementedException();
        }

        public void UninstallLibrary(IManagedLibraryRepository repos, IManagedLibrary lib)
        {
            throw new NotImplementedException();
        }

        public void MoveRepository(IManagedLibraryRepository repos, int nIndex)
        {
            throw new NotImplementedException();
        }

        public PELTELOR.ElreVia.Utilities.ILibraryProfileManager LibraryProfileMgr
        {
            get { throw new NotImplementedException(); }
        }

        public ILibraryDocumentationProvider DocumentationProvider
        {
            get { throw new NotImplementedException(); }
        }

        public IManagedLibrary FindLibrary(ILibraryResolutionContext ctx, string newEffectiveResolution, out IManagedLibraryRepository effectiveRepos)
        {
            throw new NotImplementedException();
        }
    }
}
