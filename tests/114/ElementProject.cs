using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.WorkspaceObject;
using Tests.P115;

namespace Tests.P114
{
    /// <summary>
    /// A primary project whose active visualization profile, in a repository source in a temporary
    /// folder, holds the visual elements of a library (with their description trees).
    /// </summary>
    public abstract class ElementProject : IDisposable
    {
        protected readonly string _folder = Path.Combine(Path.GetTempPath(), "114-" + Guid.NewGuid().ToString("N"));
        protected readonly IVisualElementRepository4 _repository;
        protected readonly RepositorySource _source;
        protected IProject _project;

        protected ElementProject()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _repository = (IVisualElementRepository4)ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>();
            _repository.Sources.AddRepositorySource("Tests114", _folder, false);
            _source = (RepositorySource)_repository.Sources.Single(s => s.Name == "Tests114");
        }

        public void Dispose()
        {
            if (_project != null)
                _project.Close();
            _repository.Sources.RemoveRepositorySource(_source, false);
            Directory.Delete(_folder, true);
        }

        /// <summary>Installs the elements of these types, declared in a library with the POUs, in the active profile, then opens the primary project.</summary>
        protected void Install(string[] typeNames, params string[] declarations)
        {
            var elements = typeNames.Select(t => ElementLibrary.Identify(_folder, "VisuTestElems, 1.0.0.0 (Acme)", t,
                new[] { ElementLibrary.Interface }.Concat(declarations).ToArray())).ToArray();
            VisualElementRepositoryTests.WriteProfile(_source, "Tests", elements);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Tests114.project", new[] { ProjectAttributes.Primary });
            SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, WorkspaceObject.ObjectGuid, new WorkspaceObject(), "Workspace", -1);
            VisualProfileManager.Singleton.ActiveProfile = _source.AvailableProfiles.Single().Profile;
        }
    }
}
