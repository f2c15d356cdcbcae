// Stand-in for the platform's project list: the open projects by handle and path, and the primary
// project. A project's objects live in the object manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Host
{
    public class ProjectList : IProjects5
    {
        readonly List<Project> _projects = new List<Project>();
        int _nNextHandle = 1;
        Project _primary;

        public IProject[] Projects
        {
            get { return _projects.ToArray(); }
        }

        public IProject PrimaryProject
        {
            get { return _primary; }
        }

        public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched;

        public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;

        public event EventHandler<QueryProjectConcurrentlyUsedEventArgs> QueryProjectConcurrentlyUsed;

        public event ProjectImportedEventHandler ProjectImported;

        public IProject GetProjectByHandle(object projectHandle)
        {
            return _projects.FirstOrDefault(p => p.Handle == Convert.ToInt32(projectHandle));
        }

        public IProject GetProjectByPath(string stFile)
        {
            string full = Path.GetFullPath(stFile);
            return _projects.FirstOrDefault(p => string.Equals(p.Path, full, StringComparison.Ordinal));
        }

        /// <summary>Creates an empty project at the location; the first project becomes the primary one.</summary>
        public IProject CreateProject(string stProjectLocation, string stProjectName, Guid[] attributes)
        {
            string path = Path.GetFullPath(Path.Combine(stProjectLocation, stProjectName));
            return Add(path, false, attributes);
        }

        public IProject CreateProject(string stProjectLocation, string stProjectName, Guid primary, Guid providesLanguageModel)
        {
            return CreateProject(stProjectLocation, stProjectName, new[] { primary, providesLanguageModel });
        }

        public IProject OpenProject(string path)
        {
            return OpenProject(path, new Guid[0]);
        }

        public IProject OpenProject(string fileName, params Guid[] attributes)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("The project file does not exist.", fileName);
            IProject open = GetProjectByPath(fileName);
            if (open != null)
                return open;
            return Add(Path.GetFullPath(fileName), true, attributes);
        }

        public IProject OpenProject(string stLibPath, Guid primary, Guid providesLanguageModel)
        {
            return OpenProject(stLibPath, new[] { primary, providesLanguageModel });
        }

        public IProject OpenProject(string stLibPath, Guid primary, Guid providesLanguageModel, Guid readOnly)
        {
            return OpenProject(stLibPath, new[] { primary, providesLanguageModel, readOnly });
        }

        public IProject ImportProject(string stPath, string stLibraryDestination, Guid converterFactoryGuid, Guid[] attributes)
        {
            return OpenProject(stPath, attributes);
        }

        public void ImportProject(string stPath, string stNewPath, object factoryGuid)
        {
            File.Copy(stPath, stNewPath, true);
            OpenProject(stNewPath);
        }

        public void ImportProject(string stPath, string stNewPath, object factoryGuid, Guid primary, Guid providesLanguageModel)
        {
            File.Copy(stPath, stNewPath, true);
            OpenProject(stNewPath, primary, providesLanguageModel);
        }

        Project Add(string path, bool bLoad, Guid[] attributes)
        {
            var project = new Project(this, _nNextHandle++, path, attributes ?? new Guid[0]);
            _projects.Add(project);
            try
            {
                if (bLoad)
                    project.Load();
                else
                    project.Create();
            }
            catch
            {
                _projects.Remove(project);
                throw;
            }
            if (_primary == null && !project.Library)
                SetPrimary(project);
            return project;
        }

        internal void SetPrimary(Project project)
        {
            Project old = _primary;
            if (BeforePrimaryProjectSwitched != null)
                BeforePrimaryProjectSwitched(old, project);
            _primary = project;
            LoadProjectOptions(project);
            if (PrimaryProjectSwitched != null)
                PrimaryProjectSwitched(old, project);
            if (AfterPrimaryProjectSwitched != null)
                AfterPrimaryProjectSwitched(old, project);
        }

        /// <summary>The options that the project keeps in its workspace object are the project's options while it is primary.</summary>
        static void LoadProjectOptions(Project project)
        {
            if (project == null || SystemInstances.OptionStorage == null || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, WorkspaceObject.WorkspaceObject.ObjectGuid))
                return;
            var workspace = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, WorkspaceObject.WorkspaceObject.ObjectGuid).Object as IWorkspaceObject;
            if (workspace != null && workspace.OptionData != null)
                SystemInstances.OptionStorage.Load(Options.OptionRoot.Project, new MemoryStream(workspace.OptionData));
        }

        /// <summary>A closed primary project leaves none: the others (libraries, a compared project) stay as they were opened.</summary>
        internal void Remove(Project project)
        {
            _projects.Remove(project);
            if (_primary == project)
                SetPrimary(null);
        }
    }
}
