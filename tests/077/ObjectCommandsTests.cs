using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectCommands;
using Xunit;

namespace Tests.P077
{
    /// <summary>The object commands on a project of the engine.</summary>
    [Collection("Projects of the engine")]
    public class ObjectCommandsTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "077-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly Guid _plcLogic;
        readonly Guid _app;
        IProject _project;

        public ObjectCommandsTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            _plcLogic = Add(Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
            _app = Add(_plcLogic, "App", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
        }

        public void Dispose()
        {
            if (_project != null)
                _project.Close();
            Directory.Delete(_folder, true);
        }

        Guid Add(Guid parent, string stName, string stFactoryOrTypeGuid)
        {
            object created = ComponentManager.Singleton.CreateInstance(new Guid(stFactoryOrTypeGuid));
            IObject obj = created is IObjectFactory ? ((IObjectFactory)created).Create() : (IObject)created;
            return _om.AddObject(_project.Handle, parent, Guid.NewGuid(), obj, stName, -1);
        }

        ISVNode Node(Guid objectGuid)
        {
            return (ISVNode)_om.GetProjectStructure(_project.Handle).FindNode(objectGuid, true);
        }

        static IStandardCommand Command(params string[] words)
        {
            string[] arguments;
            return ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments);
        }

        [Fact]
        public void SetActiveApplicationActivatesTheSelectedApplicationOnly()
        {
            IStandardCommand command = Command("project", "setactiveappl");
            Assert.Equal(ObjectCommandCategory.Guid, command.Category);
            ((Project)_project).SelectedSVNodes = new[] { Node(_plcLogic) };
            Assert.False(command.Enabled);

            ((Project)_project).SelectedSVNodes = new[] { Node(_app) };
            Assert.True(command.Enabled);
            command.ExecuteBatch(new string[0]);
            Assert.Equal(_app, _project.ActiveApplication);
            Assert.False(command.Enabled);
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
        }

        [Fact]
        public void EditObjectOpensTheSelectedObjectInItsEditorInTheFrame()
        {
            Guid gvl = Add(_app, "GVL", "{ffbfa93a-b94d-45fc-a329-229860183b1d}");
            ((Project)_project).SelectedSVNodes = new[] { Node(gvl) };
            Assert.Throws<BatchInteractiveException>(() => Command("object", "edit").ExecuteBatch(new string[0]));
            using (var frame = new Frame())
            {
                SystemInstances.Engine.Frame = frame;
                try
                {
                    Command("object", "edit").ExecuteBatch(new string[0]);
                    Assert.Equal(gvl, frame.EditorViewInFront.Editor.ObjectGuid);
                }
                finally
                {
                    SystemInstances.Engine.Frame = null;
                }
            }
        }

        [Fact]
        public void AnExportedApplicationIsImportedIntoAnotherProject()
        {
            Assert.NotNull(Command("project", "export"));
            Assert.NotNull(Command("project", "import2"));
            string file = Path.Combine(_folder, "App.export");
            ExportCommand.PerformExport(new[] { Node(_app) }, false, file, null, null, new ArchiveReporter(), ErrorHandling.Throw);
            Assert.Contains("<StructuredView Guid=", File.ReadAllText(file));

            string path = _project.Path;
            _project.Close();
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Other.project", new Guid[0]);
            Guid plcLogic = Add(Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
            IPSObjectStreamEntry[] entries = ImportCommand2.ReadEntries(_project.Handle, new[] { file });
            Assert.Equal(new[] { "ApplicationObject" }, entries.Select(e => e.Object.GetType().Name));

            Assert.Equal(NativeXmlImportResult.Successful, ImportCommand2.DoImport(_project.Handle, _om.GetProjectStructure(_project.Handle).FindNode(plcLogic, true), entries, null, ErrorHandling.Throw));
            Guid imported = _om.GetMetaObjectStub(_project.Handle, plcLogic).SubObjectGuids.Single();
            Assert.Equal("App", _om.GetMetaObjectStub(_project.Handle, imported).Name);
            Assert.IsType<ApplicationObject>(_om.GetObjectToRead(_project.Handle, imported).Object);
        }

        [Fact]
        public void ReadingAFileThatIsNoExportGivesNoEntries()
        {
            string file = Path.Combine(_folder, "Bad.export");
            File.WriteAllText(file, "<ExportFile><StructuredView Guid=\"{" + Guid.NewGuid() + "}\">no archive</StructuredView></ExportFile>");
            Assert.Null(ImportCommand2.ReadEntries(_project.Handle, new[] { file }));
        }
    }
}
