using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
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

        /// <summary>Installs the elements of a library of these POUs in the active profile, then opens the primary project.</summary>
        protected void Install(params string[] declarations)
        {
            IProject library = SystemInstances.Engine.Projects.CreateProject(_folder, "VisuTestElems.library", new[] { ProjectAttributes.Library });
            VisualElementIdentification[] elements;
            try
            {
                var info = new ProjectInfoObject();
                info.PutValue("Title", "VisuTestElems");
                info.PutValue("Version", new VersionImpl(new Version("1.0.0.0")));
                info.PutValue("Company", "Acme");
                SystemInstances.ObjectMgr.AddObject(library.Handle, Guid.Empty, ProjectInfoObject.ObjectGuid, info, "Project Information", -1);
                var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}"));
                string[] pous = new[] { "INTERFACE IVisualElement\n" }.Concat(declarations).ToArray();
                for (int i = 0; i < pous.Length; i++)
                {
                    object pou = factory.Create(new[] { Guid.Empty.ToString(), "{cc393387-a21c-4f68-a3e3-84c36951965d}", "", pous[i], "0" });
                    SystemInstances.ObjectMgr.AddObject(library.Handle, Guid.Empty, Guid.NewGuid(), (IObject)pou, "POU" + i, -1);
                }
                var context = SystemInstances.LanguageModelMgr.AllPreCompileContexts(false, true).Single(c => c.LibraryPath != null);
                elements = context.AllSignatures.Where(s => s.HasAttribute("VisualElement"))
                    .Select(s => new VisualElementIdentification(s, context.LibraryPath, new string[0])).ToArray();
            }
            finally
            {
                library.Close();
            }
            foreach (var e in elements) Console.WriteLine("before: " + string.Join(",", e.GenericElementTree.TypeNodes.Select(n => n.Name + "/" + n.CRCIdNumber + "/" + n.GetType().Name)));
            VisualElementRepositoryTests.WriteProfile(_source, "Tests", elements);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Tests114.project", new[] { ProjectAttributes.Primary });
            SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, WorkspaceObject.ObjectGuid, new WorkspaceObject(), "Workspace", -1);
            VisualProfileManager.Singleton.ActiveProfile = _source.AvailableProfiles.Single().Profile;
        }
    }
}
