using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;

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

        /// <summary>A PLC logic with an application, which becomes the project's active one.</summary>
        public Guid AddApplication()
        {
            Guid logic = SystemInstances.ObjectMgr.AddObject(Handle, Guid.Empty, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{40b404f9-e5dc-42c6-907f-c89f4a517386}")), "Plc Logic", -1);
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"));
            return Project.ActiveApplication = SystemInstances.ObjectMgr.AddObject(Handle, logic, Guid.NewGuid(), factory.Create(), "Application", -1);
        }

        /// <summary>A POU in structured text with the declaration and implementation, below the parent.</summary>
        public Guid AddPOU(Guid parent, string stName, string stDeclaration, string stImplementation)
        {
            var pou = POUObjectTests.CreatePOU(stDeclaration, PELTELOR.ElreVia.POUObject.POULevel.Program);
            ((ISTImplementationObject)pou.Implementation).TextDocument.Text = stImplementation;
            return SystemInstances.ObjectMgr.AddObject(Handle, parent, Guid.NewGuid(), pou, stName, -1);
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
