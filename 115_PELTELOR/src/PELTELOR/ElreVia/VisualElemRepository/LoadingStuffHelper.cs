// Opens what an installation or a check
// needs (the element libraries with their dependencies, a primary project to hang them on) and
// closes again what it opened.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class LoadingStuffHelper
    {
        private const string HELPER_PROJECT_NAME = "VisualElementRepositoryHelper.project";

        private readonly List<string> _loadedLibraries = new List<string>();
        private IProject _createdPrimaryProject;

        public LoadingStuffHelper()
        {
        }

        /// <summary>Opens the library (by display name) unless a project of that id is open, with its
        /// dependencies when bWithDependencies.</summary>
        public void AssureLibraryLoadedWithDependencies(string stLibrary, bool bWithDependencies, LibraryPlaceholderDefinitions placeholders)
        {
            if (string.IsNullOrEmpty(stLibrary))
                return;
            int nHandle;
            if (!Utilities.ProjectHandleIfOpened(stLibrary, out nHandle))
            {
                IManagedLibrary library = Utilities.FindLibraryByDisplayName(stLibrary);
                if (library == null)
                    throw new VisualElementRepositoryElementNotFoundException(stLibrary);
                IFileReference fileReference;
                string stId = APEnvironment.LibraryLoader.LoadTemporaryLibrary(library, APEnvironment.ManagedLibraryMgr.GetFilePath(library), out fileReference);
                _loadedLibraries.Add(stId);
            }
            if (bWithDependencies)
            {
                foreach (string stDependency in LibrariesInformationUtil.GetDependantLibrariesFromLoadedLib(stLibrary))
                    AssureLibraryLoadedWithDependencies(stDependency, true, placeholders);
            }
        }

        /// <summary>The libraries opened are read as they are: the stand-in's language model parses nothing more.</summary>
        public void FinishLoadAllProjects(object callback)
        {
        }

        /// <summary>Creates a primary project in the temporary folder when none is open.</summary>
        public void AssurePrimaryProject()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                return;
            string stFolder = APEnvironment.Engine.TemporaryFileService.GetTempFolder(Guid.NewGuid().ToString("N"));
            _createdPrimaryProject = APEnvironment.Engine.Projects.CreateProject(stFolder, HELPER_PROJECT_NAME, new[] { ProjectAttributes.Primary });
        }

        /// <summary>Closes the libraries and the primary project that this helper opened.</summary>
        public void UndoAll()
        {
            for (int i = _loadedLibraries.Count - 1; i >= 0; i--)
                APEnvironment.LibraryLoader.UnloadTemporaryLibrary(_loadedLibraries[i]);
            _loadedLibraries.Clear();
            if (_createdPrimaryProject != null)
            {
                string stFolder = Path.GetDirectoryName(_createdPrimaryProject.Path);
                _createdPrimaryProject.Close();
                _createdPrimaryProject = null;
                Utilities.DeleteDirectory(stFolder);
            }
        }
    }
}
