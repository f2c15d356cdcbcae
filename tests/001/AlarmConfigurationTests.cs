/*
 * Builds a fresh project for each test and checks the alarm configuration objects in it. The
 * constructor starts the engine, creates the project in its own temporary folder and adds a Plc
 * Logic object with an application below it. Dispose closes the project and deletes the folder.
 * The Add, Read and Child helpers go through the object manager to add objects, read them and find
 * a subobject by its name and type. The tests cover saving and reopening, the generated language
 * models, the file sent after a download, updating the SQLite alarm storage and editor positions.
 * Tests in the same xUnit collection never run in parallel, so they never share the engine at the
 * same time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Download;
using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using Xunit;

namespace Tests.P001
{
    /// <summary>Alarm configurations, classes, groups and storages in a project of the engine.</summary>
    [Collection("Projects of the engine")]
    public class AlarmConfigurationTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder. The "N"
        /// format gives 32 hex digits with no hyphens.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "001-" + Guid.NewGuid().ToString("N"));
        readonly IObjectManager _om = SystemInstances.ObjectMgr;
        readonly Guid _app;
        /// <summary>
        /// Not readonly: tests close or reopen the project and store the result here, and Dispose
        /// reads it.
        /// </summary>
        IProject _project;

        public AlarmConfigurationTests()
        {
            // The engine is initialized for each test before a project is created.
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // Plc Logic sits at the root because its parent is Guid.Empty. The application below
            // it is the parent of every alarm configuration the tests add.
            Guid plcLogic = Add(Guid.Empty, "Plc Logic", new Guid("{40b404f9-e5dc-42c6-907f-c89f4a517386}"));
            _app = Add(plcLogic, "App", new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"));
        }

        public void Dispose()
        {
            // A test that has already closed all projects sets _project to null, so it is not
            // closed twice.
            if (_project != null)
                _project.Close();
            // The recursive delete also removes files the tests put next to the project, such as
            // Base.project and App.sqlite.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A component may be a factory. In that case Create gives the object to add; otherwise the
        /// instance itself is the object.
        /// </summary>
        Guid Add(Guid parent, string stName, Guid typeGuid)
        {
            object created = ComponentManager.Singleton.CreateInstance(typeGuid);
            IObject obj = created is IObjectFactory ? ((IObjectFactory)created).Create() : (IObject)created;
            return Add(parent, stName, obj);
        }

        Guid Add(Guid parent, string stName, IObject obj)
        {
            // Each object gets a new guid, and that guid is what the callers keep.
            return _om.AddObject(_project.Handle, parent, Guid.NewGuid(), obj, stName, -1);
        }

        T Read<T>(Guid guid)
        {
            // The cast throws InvalidCastException when the stored object is not a T.
            return (T)_om.GetObjectToRead(_project.Handle, guid).Object;
        }

        [Fact]
        public void TheEventListenerFollowsTheProjectsClosedAfterAProjectCompare()
        {
            // The project must be saved before the copy, because File.Copy copies what is on disk.
            Assert.True(_project.Save());
            string stBase = Path.Combine(_folder, "Base.project");
            File.Copy(_project.Path, stBase);
            // The compare command runs with a frame set on the engine. The finally block detaches
            // and disposes it even when the command throws.
            var frame = new PELTELOR.ElreVia.Core.Host.Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                // FindBatchCommand resolves the command from the words given, and the arguments it
                // returns are what ExecuteBatch runs with.
                string[] arguments;
                ((PELTELOR.ElreVia.Core.Host.CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(
                    new[] { "project", "compare", "FILE", stBase, "False", "False", "False" }, out arguments).ExecuteBatch(arguments);
            }
            finally
            {
                foreach (var view in frame.GetViews())
                    frame.CloseView(view);
                // The diff views are cleared along with the frame's views, so nothing from the
                // compare is left for the next test.
                PELTELOR.ElreVia.ProjectCompare.DiffViewManager.Instance.Clear();
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
            // The projects close in their order, as at the host's end: the compared one stays no primary project.
            foreach (IProject project in SystemInstances.Engine.Projects.Projects.ToList())
                project.Close();
            // The project is already closed, so Dispose must skip Close.
            _project = null;
            Assert.Null(SystemInstances.Engine.Projects.PrimaryProject);
        }

        /// <summary>
        /// Type guids of the configuration and group components; both are created through the
        /// component manager.
        /// </summary>
        const string CONFIGURATION = "{7D1E6A93-2B45-4C8F-9E07-5A3C1F8D2B64}";
        const string GROUP = "{F2B7D6C4-5A93-4E1D-8C27-96B0D3E4A512}";

        /// <summary>An alarm configuration below the application, with what adding it brings along.</summary>
        Guid AddConfiguration()
        {
            // Once added, the configuration has the subobjects Error, Warning, Info and
            // AlarmStorage, which the tests look up with Child.
            return Add(_app, "AlarmConfiguration", new Guid(CONFIGURATION));
        }

        Guid Child<T>(Guid configuration, string stName)
        {
            // Single throws when no subobject or more than one matches. Names alone are not
            // enough: the group Motor and its text list Motor share a name, so the type decides.
            return _om.GetMetaObjectStub(_project.Handle, configuration).SubObjectGuids
                .Single(g => _om.GetMetaObjectStub(_project.Handle, g).Name == stName && typeof(T).IsAssignableFrom(_om.GetMetaObjectStub(_project.Handle, g).ObjectType));
        }

        /// <summary>A group with a range alarm in the class Error and a second alarm whose observation lacks its upper bound.</summary>
        Guid AddGroup(Guid configuration)
        {
            // The group is created directly and filled in before it is added, so its alarms are
            // stored along with it.
            var group = (AlarmGroupObject)ComponentManager.Singleton.CreateInstance(new Guid(GROUP));
            var range = new OutOfAreaObservation { Expression = "PLC_PRG.rTemp", LowerBound = "10", UpperBound = "80", Hysteresis = "2" };
            var alarm = new Alarm { ID = "1", ObservationType = range, InternalID = 1, Deactivation = "PLC_PRG.bService" };
            // Three latch variables; after reopening, the second is read back as LatchVariable2 =
            // "PLC_PRG.sName".
            alarm.SetLatchVariables("PLC_PRG.rTemp", "PLC_PRG.sName", "PLC_PRG.iCount");
            alarm.SetAlarmClass(Read<IAlarmClassObject>(Child<AlarmClassObject>(configuration, "Error")));
            group.AddAlarm(alarm);
            group.AddAlarm(new Alarm { ID = "2", ObservationType = new ForbiddenAreaObservation { Expression = "x", LowerBound = "1" }, InternalID = 2 });
            // Adding the group also creates a text list named Motor below the configuration.
            return Add(configuration, "Motor", group);
        }

        [Fact]
        public void AConfigurationBringsItsClassesAndStorageAndIsSavedAndReadBack()
        {
            Guid configuration = AddConfiguration();
            var classes = new[] { "Error", "Warning", "Info" }.Select(n => Read<AlarmClassObject>(Child<AlarmClassObject>(configuration, n))).ToArray();
            // The classes come in the order Error, Warning, Info, with priorities 10, 30 and 100.
            Assert.Equal(new byte[] { 10, 30, 100 }, classes.Select(c => c.Priority));
            Assert.Equal(AcknowledgeMethod.SystemWonder, classes[0].AcknowledgeMethod);
            // Each class gets its own nonzero internal id.
            Assert.Equal(3, classes.Select(c => c.InternalID).Where(id => id != 0).Distinct().Count());
            Guid storage = Child<DatabaseFileAlarmStorageObject>(configuration, "AlarmStorage");
            Guid group = AddGroup(configuration);
            Guid textList = Child<ITextListObject>(configuration, "Motor");
            Assert.Equal(textList, Read<AlarmGroupObject>(group).TextListReference.Guid);
            // The function block instance guid is kept so the test can check it survives saving
            // and reopening.
            Guid fbGuid = Read<AlarmGroupObject>(group).LanguageModelData.FbInstanceGuid;
            // The path is read before Close, while the project is still open.
            string path = _project.Path;
            Assert.True(_project.Save());
            _project.Close();

            _project = SystemInstances.Engine.Projects.OpenProject(path);
            var readGroup = Read<AlarmGroupObject>(group);
            Assert.Equal(fbGuid, readGroup.LanguageModelData.FbInstanceGuid);
            Assert.Equal(new[] { "1", "2" }, readGroup.Alarms.Select(a => a.ID));
            var readAlarm = (Alarm)readGroup.Alarms[0];
            Assert.Equal("80", ((OutOfAreaObservation)readAlarm.ObservationType).UpperBound);
            Assert.Equal("PLC_PRG.sName", readAlarm.LatchVariable2);
            Assert.Equal("Error", readAlarm.GetAlarmClass(_project.Handle).MetaObject.Name);
            // After reopening, the group's text list is the very instance that reading the text
            // list object gives.
            Assert.Same(Read<ITextListObject>(textList), readGroup.TextList);
            Assert.IsType<DatabaseFileAlarmStorageObject>(Read<IAlarmStorageObject>(storage));
        }

        [Fact]
        public void AGroupGeneratesItsBlockWithTheConditionsOfItsAlarmsAndErrorsForIncompleteOnes()
        {
            Guid configuration = AddConfiguration();
            Guid group = AddGroup(configuration);
            string stModel = Read<AlarmGroupObject>(group).GetLanguageModel();
            Assert.Contains("application-id=\"" + _app + "\"", stModel);
            Assert.Contains("name=\"__Alm_Motor_AlarmGroup\"", stModel);
            Assert.Contains("name=\"__Alm_Motor_ExpressionEvaluator\"", stModel);
            Assert.Contains("EvaluateWithHysteresis := (", stModel);
            Assert.Contains("Evaluate := NOT (", stModel);
            Assert.Contains("__Alm_Motor_Deactivator", stModel);
            Assert.Contains(Utils.GetPrecompileErrorPragma(PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.IncompleteAlarmConfiguration_Error), System.Net.WebUtility.HtmlDecode(stModel));
            // An alarm in the class Error refers to the class instance inside the configuration's
            // global variable list.
            Assert.Contains(AlarmConfigurationSTCodeGenerator.AlarmConfigurationGvlName + ".g_Inst.gen_Inst_Error_AlarmClass", stModel);
        }

        /// <summary>A change observation whose watched expression is not given yet.</summary>
        class IncompleteChangeObservation : IObservationType, IConfigurable
        {
            /// <summary>
            /// The type is Change, so the group generates a change evaluator for it.
            /// </summary>
            public ObservationType Type { get { return ObservationType.Change; } }
            /// <summary>
            /// Reading Details throws. This stands for an observation that is not configured yet,
            /// and the generator reports it as the incomplete-configuration error.
            /// </summary>
            public object Details { get { throw new IncompleteConfigurationException(0); } }
        }

        [Fact]
        public void AnIncompleteChangeObservationGetsAnErrorBesideAnAlarmStorage()
        {
            Guid configuration = AddConfiguration();
            var group = (AlarmGroupObject)ComponentManager.Singleton.CreateInstance(new Guid(GROUP));
            group.AddAlarm(new Alarm { ID = "1", InternalID = 1 });
            // The project stores only observations it knows: the change observation goes on the group read back.
            var readGroup = Read<AlarmGroupObject>(Add(configuration, "Motor", group));
            ((Alarm)readGroup.Alarms[0]).ObservationType = new IncompleteChangeObservation();
            // The model is generated from the object in memory. The replaced observation is never
            // stored, and the test needs no store.
            string stModel = readGroup.GetLanguageModel();
            Assert.Contains("name=\"__Alm_Motor_ChangeEvaluator\"", stModel);
            Assert.Contains(Utils.GetPrecompileErrorPragma(PELTELOR.ElreVia.AlarmConfigurationObjects.Strings.IncompleteAlarmConfiguration_Error), System.Net.WebUtility.HtmlDecode(stModel));
        }

        [Fact]
        public void OnlyAnAlarmWithAnObservationGetsItsLatchVariablesWiredAtInitialisation()
        {
            Guid configuration = AddConfiguration();
            var group = (AlarmGroupObject)ComponentManager.Singleton.CreateInstance(new Guid(GROUP));
            var watched = new Alarm { ID = "1", ObservationType = new OutOfAreaObservation { Expression = "PLC_PRG.rTemp", LowerBound = "10", UpperBound = "80" }, InternalID = 1 };
            var unwatched = new Alarm { ID = "2", InternalID = 2 };
            foreach (Alarm alarm in new[] { watched, unwatched })
            {
                alarm.SetLatchVariables("PLC_PRG.rTemp");
                group.AddAlarm(alarm);
            }
            string stModel = Read<AlarmGroupObject>(Add(configuration, "Motor", group)).GetLanguageModel();
            // Index 0 is the first alarm added, the one with an observation. Only its latch
            // variables are wired.
            Assert.Contains("gen_ArrAllAlarmsAndEvents[0]^.m_paLatchVariables", stModel);
            // The alarm at index 1 has no observation, so nothing at all is generated for it.
            Assert.DoesNotContain("gen_ArrAllAlarmsAndEvents[1]^", stModel);
        }

        [Fact]
        public void TheConfigurationAndAClassGenerateTheirEnumerationsInstancesAndNotificationBlocks()
        {
            Guid configuration = AddConfiguration();
            AddGroup(configuration);
            // The class is taken for modification and written back with SetObject, so the Read
            // below sees the added notification action.
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, Child<AlarmClassObject>(configuration, "Error"));
            ((AlarmClassObject)mo.Object).AddNotificationAction(new NotificationAction(new VariableNotifiable { Variable = "PLC_PRG.bAlarm" }));
            _om.SetObject(mo, true, null);

            string stClass = Read<AlarmClassObject>(mo.ObjectGuid).GetLanguageModel();
            Assert.Contains("FUNCTION_BLOCK __Alm_Error_AlarmClass EXTENDS AlarmManager.AlarmClass", stClass);
            Assert.Contains("SetPriority(10)", stClass);
            // A variable notification sets its variable to TRUE.
            Assert.Contains("PLC_PRG.bAlarm := TRUE;", stClass);

            string stConfiguration = Read<AlarmConfigurationObject>(configuration).GetLanguageModel();
            Assert.Contains("gen_Inst_Motor_AlarmGroup : __Alm_Motor_AlarmGroup;", stConfiguration);
            // The configuration holds an instance of every class, including Info, which has no
            // alarm in the group.
            Assert.Contains("gen_Inst_Info_AlarmClass : __Alm_Info_AlarmClass;", stConfiguration);
            Assert.Contains("name=\"" + AlarmConfigurationSTCodeGenerator.AlarmConfigurationGvlName + "\"", stConfiguration);
            Assert.Contains("Alm_AlarmConfiguration_Alarmgroup_InternalIDs", stConfiguration);
        }

        [Fact]
        public void TheConfigurationDescriptionIsTheFileTheControllerGetsAfterADownload()
        {
            Guid configuration = AddConfiguration();
            AddGroup(configuration);
            var provider = (PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider2)ComponentManager.Singleton.CreateInstance(new Guid("{97CD240C-9B31-4EF0-AE43-71714DCD08CB}"));
            // Preparing for the after-download timing must succeed before the provider lists any
            // file.
            Assert.True(provider.PrepareTransfer(Guid.Empty, _app, PELTELOR.ElreVia.Core.Online.SyncOnlineFileTiming.AfterDownload, false));
            // Exactly one file is expected, the configuration description; its Tag picks the
            // stream.
            var file = provider.UpdateFileInformation(Guid.Empty).Single();
            string stXml = new StreamReader(provider.GetStream(Guid.Empty, _app, null, file.Tag)).ReadToEnd();
            Assert.Contains("<alarm-group name=\"Motor\"", stXml);
            Assert.Contains("<alarm id=\"2\" internal-id=\"2\" />", stXml);
            provider.CleanUpTransfer(Guid.Empty, _app);
            // After CleanUpTransfer the provider lists no files and returns null.
            Assert.Null(provider.UpdateFileInformation(Guid.Empty));
        }

        [Fact]
        public void ANewAlarmStorageFileHasTheTablesOfTheNewestVersionAndAnOlderOneIsBroughtToIt()
        {
            // The file is created with version 3 and a page size of 4096, as the asserts below
            // read back.
            var download = new InitialDownload("App.sqlite", string.Empty, 3, 4096);
            download.CreateLocalAlarmStorageFile(_folder);
            string stFile = Path.Combine(_folder, "App.sqlite");
            using (var conn = AlarmStorageUpdater.OpenConnection(stFile))
            {
                Assert.Equal(3L, Convert.ToInt64(new SQLiteCommand("SELECT Version FROM TblVersion", conn).ExecuteScalar()));
                Assert.Equal(4096L, Convert.ToInt64(new SQLiteCommand("PRAGMA page_size", conn).ExecuteScalar()));
                // A new file holds three root pages.
                Assert.Equal(3L, Convert.ToInt64(new SQLiteCommand("SELECT COUNT(*) FROM TblRootPages", conn).ExecuteScalar()));
                // Dropping this table turns the file into an older one that lacks a table of the
                // newest version.
                new SQLiteCommand("DROP TABLE TblLatchVarStrings", conn).ExecuteNonQuery();
            }

            var bundle = new AlarmStorageUpdaterBundle(stFile);
            // After this enlargement TblAlarm accepts a LatchVar5 column.
            bundle.AddTblAlarmEnlarger(3, 5);
            // The updaters missing since the root pages version recreate the dropped table.
            bundle.AddMissingUpdaters(EAlarmStorageVersions.Version2_TblRootPages);
            bundle.AddTblVersionUpdater();
            // The updates are sorted before they run, so they run in the order the bundle fixes,
            // not in the order they were added.
            bundle.SortUpdates();
            foreach (IAlarmStorageUpdater updater in bundle.Updates)
                updater.PerformUpdate();
            using (var conn = AlarmStorageUpdater.OpenConnection(stFile))
            {
                // The insert succeeds only if the enlargement added LatchVar5.
                new SQLiteCommand("INSERT INTO TblAlarm (LatchVar5) VALUES (1)", conn).ExecuteNonQuery();
                // The recreated table exists and is empty.
                Assert.Equal(0L, Convert.ToInt64(new SQLiteCommand("SELECT COUNT(*) FROM TblLatchVarStrings", conn).ExecuteScalar()));
            }
        }

        [Fact]
        public void EditorPositionsOfTableCellsReadBackAndObservationsReplaceTextAtThem()
        {
            var calculator = new EditorPositionCalculator();
            // The position packs the subelement, the identifier ("7".GetHashCode()) and column 3.
            EditorPosition position = ((IEditorPositionCalculator)calculator).CalculateEditorPosition(EmbeddedSubelement.AlarmConfiguration_Alarms, "7".GetHashCode(), 3);
            EmbeddedSubelement subelement;
            int nIdentifier;
            byte byColumn;
            // Adding the UpperBound flag with OR leaves the subelement, identifier and column
            // decoding unchanged, so the flag lies outside their bits.
            calculator.DetermineEditorPosition(position | EditorPosition.OutOfAreaObservationUpperBound, out subelement, out nIdentifier, out byColumn);
            Assert.Equal(EmbeddedSubelement.AlarmConfiguration_Alarms, subelement);
            Assert.Equal("7".GetHashCode(), nIdentifier);
            Assert.Equal(3, byColumn);

            var observation = new OutOfAreaObservation { Expression = "a", LowerBound = "1", UpperBound = "MAX_TEMP" };
            var blocks = observation.GetSearchableTextBlocks(position);
            // The blocks come in the order expression, lower bound, upper bound.
            Assert.Equal(new[] { "a", "1", "MAX_TEMP" }, blocks.Select(b => b.Text));
            Assert.Equal((long)(position | EditorPosition.OutOfAreaObservationUpperBound), blocks[2].PositionIds[0]);
            // Replacing 4 characters at offset 4 of "MAX_TEMP" replaces "TEMP" with "PRESSURE",
            // giving "MAX_PRESSURE". The call itself returns null.
            Assert.Null(observation.Replace(0, EditorPosition.OutOfAreaObservationUpperBound, 4, 4, "PRESSURE", null));
            Assert.Equal("MAX_PRESSURE", observation.GetContentString(EditorPosition.OutOfAreaObservationUpperBound));
        }
    }
}
