using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.TrendRecordingObjects.Download;
using PELTELOR.ElreVia.TrendRecordingObjects.Limits;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace Tests.P110
{
    /// <summary>The trend recording manager of an application (its plug-in is not in the repo).</summary>
    public class TestTrendRecordingManager : Tests.P078.TestObject, ITrendRecordingManagerObject
    {
    }

    /// <summary>The visualization's trace packet (part 114, not in the build).</summary>
    public class TestPacket : ITraceMgrPacket
    {
        public string TaskName { get; set; }
        public PELTELOR.ElreVia.Core.Online.TriggerEdge TriggerEdge { get; set; }
        public uint PostTriggerSamples { get; set; }
        public string Comment { get; set; }
        public PELTELOR.ElreVia.Core.Online.PacketFlags PacketFlags { get; set; }
        public string TriggerLevel { get; set; }
        public string TriggerVariable { get; set; }
        public uint EveryNCycles { get; set; }
        public PELTELOR.ElreVia.TraceObject.IAppearanceSettings Appearance { get; set; }
        public uint BufferEntries { get; set; }
        public string PacketName { get; set; }
        public uint BufferPerVariable { get; set; }
        public string Condition { get; set; }
        public ITraceMgrVariable[] Variables { get; set; }
        public void RemoveVariable(ITraceMgrVariable variable) { }
        public void AddVariable(ITraceMgrVariable variable) { }
    }

    [Collection("Projects of the engine")]
    public class TrendRecordingTests : IDisposable
    {
        const string FACTORY = "{C0276A0A-2E1D-4017-8519-63C88BE435FB}";
        readonly string _folder = Path.Combine(Path.GetTempPath(), "110-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly Guid _manager;
        IProject _project;

        public TrendRecordingTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            _manager = _om.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new TestTrendRecordingManager(), "Trend Recording Manager", -1);
        }

        public void Dispose()
        {
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>A trend recording below the manager, as the factory creates it from batch words.</summary>
        Guid AddTrendRecording()
        {
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid(FACTORY));
            Assert.True(factory.AcceptsParentObject(_om.GetObjectToRead(_project.Handle, _manager).Object));
            Assert.False(factory.AcceptsParentObject(new Tests.P078.TestObject()));
            return _om.AddObject(_project.Handle, _manager, Guid.NewGuid(), factory.Create(new string[0]), "Trend", -1);
        }

        [Fact]
        public void EachClassWithATypeGuidIsCreatedByTheComponentManager()
        {
            foreach (Type type in typeof(TrendRecordingObject).Assembly.GetTypes().Concat(typeof(PELTELOR.ElreVia.TrendRecordingEditors.StandaloneTrendStorageConfigurator).Assembly.GetTypes()).Where(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(TypeGuidAttribute), false)))
                Assert.IsType(type, ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid));
        }

        [Fact]
        public void ATrendRecordingIsSavedAndReadBackWithItsLimit()
        {
            Guid guid = AddTrendRecording();
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();
            _project = SystemInstances.Engine.Projects.OpenProject(path);
            var read = (ITrendRecordingObject2)_om.GetObjectToRead(_project.Handle, guid).Object;
            Assert.Equal(1000u, read.StoreEveryNMilliseconds);
            Assert.Equal(10, read.MaxNumberOfVariables);
            var limit = Assert.IsType<StorageSizeLimit>(read.Limit);
            Assert.Equal(StorageSizeUnit.MByte, limit.Unit);
            Assert.Equal(16UL, limit.Size);
        }

        [Fact]
        public void TheInitialDownloadWritesTheStorageFileWithAColumnForEachVariable()
        {
            var trend = (TrendRecordingObject)_om.GetObjectToRead(_project.Handle, AddTrendRecording()).Object;
            trend.Packet = new TestPacket { PacketName = "Pressure" };
            trend.MaxNumberOfVariables = 3;
            new InitialDownload(trend, null).CreateLocalTrendStorageFile(_folder);

            using (var con = new SQLiteConnection("Data Source=" + Path.Combine(_folder, "Pressure.sqlite")))
            {
                con.Open();
                using (var cmd = new SQLiteCommand("SELECT Version FROM TblVersion", con))
                    Assert.Equal(5L, cmd.ExecuteScalar());
                using (var cmd = new SQLiteCommand("SELECT TS, Val1, Val2, Val3 FROM TblTrendData", con))
                    Assert.Null(cmd.ExecuteScalar());
                using (var cmd = new SQLiteCommand("SELECT COUNT(*) FROM TblRootPages WHERE name = 'IdxTSAsc'", con))
                    Assert.Equal(1L, cmd.ExecuteScalar());
            }
        }
    }
}
