/*
 * Checks how the diagnostic variable store names its global variable lists, and how a diagnostic
 * variable source is consulted when an object is added to a project. Each test gets its own
 * project in a fresh temporary folder: the constructor creates it and Dispose closes it and
 * deletes the folder. The "Projects of the engine" collection keeps these tests from running in
 * parallel with other tests that use the shared engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using Protocols.Diagnostic;
using Tests.P078;
using Xunit;

namespace Tests.P043
{
    /// <summary>Diagnostic variable sources and their store (093's system instance) on a project.</summary>
    [Collection("Projects of the engine")]
    public class DiagnosticVariableTests : IDisposable
    {
        /// <summary>
        /// A new GUID in the folder name gives every test instance its own folder.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "043-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly IProject _project;

        public DiagnosticVariableTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            // The option subkey is removed first. The folder is deleted last because it holds the
            // project file that Close still works on.
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.Project).DeleteSubKey("{05d1bc0e-eafc-4b2c-9c59-f13f888478a8}");
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Adds a TestObject at the project root under a fresh GUID and returns the GUID the object
        /// manager reports.
        /// </summary>
        Guid Add(string stName)
        {
            return _om.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new TestObject(), stName, -1);
        }

        /// <summary>
        /// Records every object GUID it is asked about and always answers false, so the test can
        /// see which additions it was consulted for.
        /// </summary>
        class Source : BaseUpdateDiagnosticVariable
        {
            public readonly List<Guid> Seen = new List<Guid>();
            public override bool IsUpdateDiagnosticVariable(int projectHandle, Guid objectGuid)
            {
                Seen.Add(objectGuid);
                return false;
            }
        }

        [Fact]
        public void TheDiagnosticListsAreSeparateUnlessTheProjectSaysOtherwise()
        {
            var store = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreDiagnosticVariable>();
            // By default there are two separate list names. After separation is switched off,
            // there is a single shared name.
            Assert.Equal(new[] { "System_Diagnostics", "Module_Diagnostics" }, store.GetDiagnosticVariablesGvlNames());
            store.SetIsSeparateDiagnosticVariablesToProject(false);
            Assert.Equal(new[] { "Diagnostics" }, store.GetDiagnosticVariablesGvlNames());

            var source = new Source();
            // Called by hand before the object is added, because the assertion below expects this
            // source to be consulted for that addition.
            source.OnAllSystemInstancesAvailable();
            Guid guid = Add("Diagnostics");
            Assert.Contains(guid, source.Seen);
            // An object named like the shared list is still not reported as a diagnostic GVL.
            Assert.False(store.IsGvlDiagnosticVariable(_om.GetMetaObjectStub(_project.Handle, guid)));
        }
    }
}
