using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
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
        protected RepositorySource _source;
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
            Install(typeNames.Select(t => ElementLibrary.Identify(_folder, "VisuTestElems, 1.0.0.0 (Acme)", t, new[] { ElementLibrary.Interface }.Concat(declarations).ToArray())).ToArray());
        }

        /// <summary>As Install, the library referencing a base library with these POUs (the elements' inputs), both installed in a library repository.</summary>
        protected void Install(string[] typeNames, string[] baseDeclarations, params string[] declarations)
        {
            var libraries = ComponentManager.Singleton.GetSystemInstance<IManagedLibraryManager11>();
            var repository = libraries.InsertRepository(0, Directory.CreateDirectory(Path.Combine(_folder, "libraries")).FullName, "Tests114");
            try
            {
                Install(typeNames.Select(t => ElementLibrary.Identify(repository, _folder, "VisuTestElems, 1.0.0.0 (Acme)", t, baseDeclarations,
                    new[] { ElementLibrary.Interface }.Concat(declarations).ToArray())).ToArray());
            }
            finally
            {
                libraries.RemoveRepository(repository, false);
            }
        }

        void Install(VisualElementIdentification[] elements)
        {
            VisualElementRepositoryTests.WriteProfile(_source, "Tests", elements);
            // The source is added again, as when the program starts, so that the profile manager lists its new profile.
            _repository.Sources.RemoveRepositorySource(_source, false);
            _repository.Sources.AddRepositorySource("Tests114", _folder, false);
            _source = (RepositorySource)_repository.Sources.Single(s => s.Name == "Tests114");
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Tests114.project", new[] { ProjectAttributes.Primary });
            VisualProfileManager.Singleton.ActiveProfile = _source.AvailableProfiles.Single().Profile;
        }

        /// <summary>Adds a visualization with these elements to the project.</summary>
        protected Guid AddVisu(params IVisualElem[] elements)
        {
            var visu = (VisualObject)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(VisualObject)).Guid);
            foreach (IVisualElem elem in elements)
            {
                ((IVisualElem6)elem).Id = visu.UniqueId;
                visu.VisualElemList.Add(elem);
            }
            return SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), visu, "Visu", -1);
        }

        protected IVisualObject ReadVisu(Guid guid)
        {
            return (IVisualObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, guid).Object;
        }
    }
}
