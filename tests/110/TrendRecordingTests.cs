/*
 * Tests the trend recording objects in a new project that has a trend recording manager below an
 * application. It checks that every class with a type guid can be created, that a recording keeps
 * its defaults across save and reopen, and how a rename changes its condition. It also checks the
 * SQLite storage file written for the initial download and two parts of the code generation, run
 * with environment providers swapped through Bag.Set. Each test instance creates its own project
 * folder, and Dispose closes the project and deletes that folder.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.TrendRecordingObjects.Download;
using PELTELOR.ElreVia.TrendRecordingObjects.Limits;
using PELTELOR.ElreVia.VisualElem;
using Tests.P089;
using Xunit;

namespace Tests.P110
{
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
            _manager = AddManager(_project.Handle);
        }

        /// <summary>A trend recording manager, from its factory, below an application "App" of a PLC logic.</summary>
        internal static Guid AddManager(int nProjectHandle)
        {
            IObjectManager om = SystemInstances.ObjectMgr;
            // Adds what a factory's Create returns, or the created object itself when it is no
            // factory. Unlike TaskProject.Add it never calls ObjectCreated.
            Func<Guid, string, string, Guid> add = (parent, name, typeGuid) =>
            {
                object created = ComponentManager.Singleton.CreateInstance(new Guid(typeGuid));
                return om.AddObject(nProjectHandle, parent, Guid.NewGuid(), created is IObjectFactory ? ((IObjectFactory)created).Create() : (IObject)created, name, -1);
            };
            Guid app = add(add(Guid.Empty, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}"), "App", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
            return add(app, "Trend Recording Manager", "{0ddbf49b-6329-4192-b8fc-232524b695f7}");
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
            // The factory takes the manager as parent and refuses an unrelated test object.
            Assert.True(factory.AcceptsParentObject(_om.GetObjectToRead(_project.Handle, _manager).Object));
            Assert.False(factory.AcceptsParentObject(new Tests.P078.TestObject()));
            // Create with an empty word array gives the default recording that the other tests
            // start from.
            return _om.AddObject(_project.Handle, _manager, Guid.NewGuid(), factory.Create(new string[0]), "Trend", -1);
        }

        [Fact]
        public void EachClassWithATypeGuidIsCreatedByTheComponentManager()
        {
            // Both assemblies are scanned. Each concrete class marked with TypeGuidAttribute must
            // come back from the component manager as exactly that type.
            foreach (Type type in typeof(TrendRecordingObject).Assembly.GetTypes().Concat(typeof(PELTELOR.ElreVia.TrendRecordingEditors.StandaloneTrendStorageConfigurator).Assembly.GetTypes()).Where(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(TypeGuidAttribute), false)))
                Assert.IsType(type, ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(type).Guid));
        }

        [Fact]
        public void ATrendRecordingIsSavedAndReadBackWithItsLimit()
        {
            Guid guid = AddTrendRecording();
            // The path is read before the close so the project can be reopened. Reads then use the
            // reopened project's handle.
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();
            _project = SystemInstances.Engine.Projects.OpenProject(path);
            var read = (ITrendRecordingObject2)_om.GetObjectToRead(_project.Handle, guid).Object;
            // The defaults survive the reload: every 1000 ms, 10 variables and a 16 MByte size
            // limit.
            Assert.Equal(1000u, read.StoreEveryNMilliseconds);
            Assert.Equal(10, read.MaxNumberOfVariables);
            var limit = Assert.IsType<StorageSizeLimit>(read.Limit);
            Assert.Equal(StorageSizeUnit.MByte, limit.Unit);
            Assert.Equal(16UL, limit.Size);
        }

        [Fact]
        public void ARenameReplacesEachUseOfTheNameInTheRecordingCondition()
        {
            Guid guid = AddTrendRecording();
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, guid);
            ((TrendRecordingObject)mo.Object).Packet.Condition = "a AND a";
            var rename = Fake.Of<IRefactoringRenameVariableOperation>(typeof(IRefactoringRenameOperation), typeof(IRefactoringOperation), "OldName", "a", "NewName", "bb");
            // Two word matches of "a", at offsets 0 and 6 of "a AND a", both placed at the
            // recording condition, so both get replaced.
            var nodes = new[] { (short)0, (short)6 }.Select(nOffset => Fake.Of<ICrossReferenceNode>("PositionOffset", nOffset,
                "Position", (long)EEditorPosition.PositionRecordingCondition, "MatchType", CrossReferenceMatchType.WordMatch)).ToArray();
            ICrossRefCollection refs = null;
            // Refs is declared first so its own SplitByPositionId lambda can return it under key
            // 2.
            refs = Fake.Of<ICrossRefCollection>("GetEnumerator", (Func<object[], object>)(a => ((System.Collections.Generic.IEnumerable<ICrossReferenceNode>)nodes).GetEnumerator()),
                "Item", rename, "SplitByPositionId", (Func<object[], object>)(a => new System.Collections.Generic.Dictionary<long, ICrossRefCollection> { { 2, refs } }));

            Assert.True(new PELTELOR.ElreVia.TrendRecordingObjects.Refactoring.TrendRecordingObjectRefactoringSupport().Perform(null, mo, refs));
            Assert.Equal("bb AND bb", ((TrendRecordingObject)mo.Object).Packet.Condition);
        }

        [Fact]
        public void TheInitialDownloadWritesTheStorageFileWithAColumnForEachVariable()
        {
            Guid guid = AddTrendRecording();
            // Renamed before the download because the storage file takes its name from this name.
            _om.RenameObject(_project.Handle, guid, "Pressure");
            var trend = (TrendRecordingObject)_om.GetObjectToRead(_project.Handle, guid).Object;
            // Three variables give the columns Val1 to Val3 beside TS. The select fails on a
            // missing column, and it returns null because no rows exist yet.
            trend.MaxNumberOfVariables = 3;
            new InitialDownload(trend, null).CreateLocalTrendStorageFile(_folder);

            // Named after the application and the packet, which follows the object's name.
            using (var con = new SQLiteConnection("Data Source=" + Path.Combine(_folder, "App.Pressure.sqlite")))
            {
                con.Open();
                using (var cmd = new SQLiteCommand("SELECT Version FROM TblVersion", con))
                    Assert.Equal(5L, cmd.ExecuteScalar());
                using (var cmd = new SQLiteCommand("SELECT TS, Val1, Val2, Val3 FROM TblTrendData", con))
                    Assert.Null(cmd.ExecuteScalar());
                // The storage file also has an index named IdxTSAsc.
                using (var cmd = new SQLiteCommand("SELECT COUNT(*) FROM TblRootPages WHERE name = 'IdxTSAsc'", con))
                    Assert.Equal(1L, cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void TheVisualizationCodeOfARecordingWithoutAPacketDeclaresAnEmptyPacketName()
        {
            var trend = (TrendRecordingObject)_om.GetObjectToModify(_project.Handle, AddTrendRecording()).Object;
            // With no packet, the generation has to declare the packet name by itself.
            trend.Packet = null;
            var declared = new System.Collections.Generic.Dictionary<string, object>();
            // Each AddVariableDeclaration call records its third argument as name and its fourth
            // as type.
            IGVLBuilder gvl = Fake.Of<IGVLBuilder>("AddVariableDeclaration", (Func<object[], object>)(a => { declared[(string)a[2]] = a[3]; return null; }));
            // Bag.Set puts the given provider in place of the GVL builder provider while the using
            // block runs.
            using (Bag.Set(typeof(TrendRecordingObject).Assembly.GetType("PELTELOR.ElreVia.TrendRecordingObjects.APEnvironment"), "GVLBuilderProvider",
                Fake.Of<PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IGVLBuilder>>("Create", gvl)))
                trend.GetLanguageModel("", "", null, null, Fake.Of<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder3>());
            // The packet name is declared as STRING(1).
            Assert.Equal("STRING(1)", declared["g_sPacketName"]);
        }

        [Fact]
        public void ARecordCountLimitOf128VariablesIsCheckedOnAnOlderCompiler()
        {
            var trend = (TrendRecordingObject)_om.GetObjectToModify(_project.Handle, AddTrendRecording()).Object;
            // 128 variables with a limit of 100 records, the case the size check below is about.
            trend.MaxNumberOfVariables = 128;
            trend.Limit = new CountRecordsLimit { CountRecords = 100 };
            var messages = new System.Collections.Generic.List<string>();
            // Each compiler message text, the third argument, is collected for the assert.
            var lmbuilder = Fake.Of<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder3>("CreateCompilerMessage", (Func<object[], object>)(a => { messages.Add((string)a[2]); return null; }),
                "CreateSequenceStatement", Fake.Of<PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2>());
            Type env = typeof(TrendRecordingObject).Assembly.GetType("PELTELOR.ElreVia.TrendRecordingObjects.APEnvironment");
            var versions = (PELTELOR.ElreVia.Core.LanguageModel.CompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6>();
            Version before = versions.Version;
            versions.Version = new Version(3, 5, 9, 0);
            try
            {
                // The GVL, function block and method builder providers are each swapped for the
                // call.
                using (Bag.Set(env, "GVLBuilderProvider", Fake.Of<PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IGVLBuilder>>("Create", Fake.Of<IGVLBuilder>())))
                using (Bag.Set(env, "FunctionBlockBuilderProvider", Fake.Of<PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IFunctionBlockBuilder>>("Create", Fake.Of<IFunctionBlockBuilder>())))
                using (Bag.Set(env, "MethodBuilderProvider", Fake.Of<PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IMethodBuilder>>("Create", Fake.Of<IMethodBuilder>())))
                    trend.GetStructuredLanguageModel(lmbuilder);
            }
            catch (NotImplementedException)
            {
                // The generation goes on to the packet's code, which the stand-in's packet
                // assignment builder does not build.
            }
            finally
            {
                // Restored even when the generation throws, so later tests see the original
                // version.
                versions.Version = before;
            }
            // 100 entries of (1 + 128) * 8 bytes and the fixed 171 KB stay below 512 KB.
            Assert.Contains("Record Count Limit Too Low Warning: 512", messages);
        }
    }
}
