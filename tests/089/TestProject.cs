using System;
using System.IO;
using PELTELOR.ElreVia.Core;

namespace Tests.P089
{
    /// <summary>
    /// A project of the engine in a folder of its own, saved and opened again on request, closed
    /// and deleted at the end.
    /// </summary>
    sealed class TestProject : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "089-" + Guid.NewGuid().ToString("N"));

        public TestProject()
        {
            Directory.CreateDirectory(_folder);
            Project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public IProject Project { get; private set; }

        public int Handle
        {
            get { return Project.Handle; }
        }

        public void SaveAndReopen()
        {
            Project.Save();
            string path = Project.Path;
            Project.Close();
            Project = null;
            Project = SystemInstances.Engine.Projects.OpenProject(path);
        }

        public void Dispose()
        {
            if (Project != null)
                Project.Close();
            Directory.Delete(_folder, true);
        }
    }
}
