/*
 * Runs a trace end to end against a simulated controller reached through a local gateway. The
 * constructor registers a gateway and adds a running application named App to the simulated
 * device. It then writes a small device description to a temp file and builds a project with a
 * device, the "Plc Logic" and "App" objects, a program PLC_PRG and a task MainTask. Finally it
 * enables the trace manager in the target settings, compiles, logs in and shows a frame. Dispose
 * undoes each step and copes with a half-built fixture, because the constructor also calls it on
 * failure. Tests open a trace with OpenTrace, drive it through standard commands with Run, and
 * poll the editor with RunUntil.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Trace;
using PELTELOR.ElreVia.TraceObject;
using Tests.P089;
using Tests.P104;
using Xunit;

namespace Tests.P107
{
    /// <summary>
    /// A trace of two variables of a program, below an application of a controller whose target
    /// settings use the trace manager, opened in the trace editor of the frame while the application
    /// is logged in to the simulated controller behind the local gateway.
    /// </summary>
    [Collection("Projects of the engine")]
    public class OnlineTraceTests : IDisposable
    {
        const string NEW_TRACE_FACTORY = "{91215326-F394-4a3a-86FA-9F56013E45B8}";
        const string TRACE_EDITOR_FACTORY = "{591287C5-97F7-4387-8FB8-40F36EFD07CC}";
        readonly IObjectManager _om;
        readonly IOnlineManager3 _onlineMgr;
        readonly IGateway _gateway;
        /// <summary>
        /// Found by the default address, the same address that is put into the device's
        /// communication settings below, so the login reaches this instance.
        /// </summary>
        readonly SimulatedDevice _plc = SimulatedDevice.Find(SimulatedDevice.DEFAULT_ADDRESS);
        /// <summary>
        /// Named "App" like the application added to the project below, and reported by the
        /// controller as running.
        /// </summary>
        readonly SimulatedApplication _plcApp = new SimulatedApplication("App", ApplicationState.run);
        /// <summary>
        /// GetTempFileName creates the file at once. It is overwritten with the description and
        /// deleted in Dispose.
        /// </summary>
        readonly string _description = Path.GetTempFileName();
        readonly ITargetSettings _targetSettings;
        readonly TestProject _project;
        readonly Frame _frame = new Frame();
        readonly Guid _app;
        readonly IOnlineApplication _onlApp;

        public OnlineTraceTests()
        {
            // Any failure disposes what was already set up and rethrows, because xUnit does not
            // call Dispose on an instance whose constructor threw.
            try
            {
                SystemInstances.Engine.Initialize();
                _om = SystemInstances.ObjectMgr;
                _onlineMgr = (IOnlineManager3)SystemInstances.OnlineMgr;
                // Single requires exactly one gateway driver with the local driver's guid.
                IGatewayDriver driver = _onlineMgr.GetGatewayDrivers().Single(d => d.DriverGuid == LocalGatewayDriver.DRIVER_GUID);
                _gateway = _onlineMgr.AddGateway("Tests107", driver.DriverGuid, driver.CreateParams());
                _plc.Applications.Add(_plcApp);
                File.WriteAllText(_description, "<DeviceDescription><Device><DeviceIdentification><Type>4102</Type><Id>0000 1234</Id>"
                    + "<Version>3.5.16.0</Version></DeviceIdentification><DeviceInfo><Name>PLC</Name></DeviceInfo></Device></DeviceDescription>");
                _project = new TestProject();

                var device = GenericDeviceObject.FromDescription(_description);
                var settings = (DeviceCommunicationSettings)device.CommunicationSettings;
                settings.Gateway = _gateway.GatewayGuid;
                settings.Address = driver.CreateDeviceAddress(SimulatedDevice.DEFAULT_ADDRESS);
                // The target settings are looked up by the device's identification. The trace
                // manager key set on them is set back to false in Dispose.
                _targetSettings = SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
                ((TargetSettings)_targetSettings).SetValue("trace\\tracemanager", true);
                Guid deviceGuid = _om.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), device, "PLC", -1);
                Guid logic = Add(deviceGuid, "Plc Logic", "{40b404f9-e5dc-42c6-907f-c89f4a517386}");
                _app = Add(logic, "App", "{ECADC42E-716E-4ff3-A93C-0CD143F9743F}");
                // PLC_PRG declares nCount as INT and rValue as REAL. The tests write a 16-bit
                // integer and a 32-bit float into the controller's data area and read them back
                // through these two variables.
                var pou = POUObjectTests.CreatePOU("PROGRAM PLC_PRG\nVAR\n\tnCount : INT;\n\trValue : REAL := 1.5;\nEND_VAR\n", PELTELOR.ElreVia.POUObject.POULevel.Program);
                ((ISTImplementationObject)pou.Implementation).TextDocument.Text = "nCount := nCount + 1;\n";
                _om.AddObject(_project.Handle, _app, Guid.NewGuid(), pou, "PLC_PRG", -1);
                // Adds the task configuration under App and MainTask under it; MainTask is the
                // task that OpenTrace records in.
                Add(Add(_app, "Task Configuration", TaskProject.TASK_CONFIG_FACTORY), "MainTask", TaskProject.TASK_FACTORY);
                _project.Project.ActiveApplication = _app;

                // Compilation must succeed before the login below.
                Assert.True(((ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(_app));
                // Views that earlier tests disposed still hear the login until they are collected.
                GC.Collect();
                // WaitForPendingFinalizers lets the finalizers of the collected views finish
                // before Login runs.
                GC.WaitForPendingFinalizers();
                _onlApp = SystemInstances.OnlineMgr.GetApplication(_app);
                Assert.True(_onlApp.Login(false));
                SystemInstances.Engine.Frame = _frame;
                _frame.Show();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            // Each guarded step covers something the constructor may not have reached: _onlApp,
            // _project, _targetSettings and _gateway stay null if it failed before assigning them.
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            // The application is logged out before the project is disposed.
            if (_onlApp != null)
                _onlApp.Logout();
            if (_project != null)
                _project.Dispose();
            if (_targetSettings != null)
                ((TargetSettings)_targetSettings).SetValue("trace\\tracemanager", false);
            CompileContext.Remove(_app);
            _plc.Applications.Remove(_plcApp);
            if (_gateway != null)
                _onlineMgr.RemoveGateway(_gateway.GatewayGuid);
            File.Delete(_description);
        }

        /// <summary>
        /// Works like TaskProject.Add but uses this class's TestProject handle, since this class
        /// does not derive from TaskProject.
        /// </summary>
        Guid Add(Guid parent, string stName, string stFactoryOrTypeGuid)
        {
            object created = ComponentManager.Singleton.CreateInstance(new Guid(stFactoryOrTypeGuid));
            var factory = created as IObjectFactory;
            Guid guid = _om.AddObject(_project.Handle, parent, Guid.NewGuid(), factory != null ? factory.Create() : (IObject)created, stName, -1);
            if (factory != null)
                factory.ObjectCreated(_project.Handle, guid);
            return guid;
        }

        /// <summary>A trace of the variables, recorded in the main task, opened in the editor.</summary>
        TraceEditor OpenTrace(string stName, params string[] variables)
        {
            Guid trace = Add(_app, stName, NEW_TRACE_FACTORY);
            // The record is rewritten before the editor opens, so the editor starts with these
            // variables in MainTask.
            Configure(trace, "MainTask", variables);
            // The trace editor factory is named explicitly. DoEvents lets the opening finish
            // before the type check.
            IEditorView view = _frame.OpenEditorView(_om.GetMetaObjectStub(_project.Handle, trace), new Guid(TRACE_EDITOR_FACTORY), null);
            Application.DoEvents();
            return Assert.IsType<TraceEditor>(view);
        }

        void Configure(Guid trace, string stTask, params string[] variables)
        {
            IMetaObject mo = _om.GetObjectToModify(_project.Handle, trace);
            ITraceRecord record = ((ITraceObject6)mo.Object).Record;
            record.stTaskName = stTask;
            // The list is cleared first so it holds exactly the given variables in the given
            // order. The diagram configuration is made sure of only after they are added, and
            // SetObject then commits everything.
            record.VariableList.Clear();
            foreach (string name in variables)
            {
                ITraceVariable tv = ((ITraceObject6)mo.Object).CreateTraceVariable();
                tv.stVariableName = name;
                record.VariableList.Add(tv);
            }
            ((ITraceRecord6)record).AssureDiagramConfiguration();
            _om.SetObject(mo, true, null);
        }

        static void Run<T>()
        {
            var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(TypeGuidAttribute.FromType(typeof(T)).Guid);
            // The command must report Enabled before ExecuteBatch runs with no arguments.
            Assert.True(command.Enabled);
            command.ExecuteBatch(new string[0]);
        }

        /// <summary>Lets the editor's refresh timer run until the condition holds (at most 10 s).</summary>
        static void RunUntil(Func<bool> condition)
        {
            // 500 rounds of 20 ms give the 10 s limit. The condition is checked before each round
            // and once more by the assert, which fails if it never became true.
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        static double[] Values(TraceSignal signal)
        {
            // Reads the values of all samples in order. The count is taken once, when the range is
            // built.
            return Enumerable.Range(0, signal.Buffer.SampleCount).Select(i => signal.Buffer.GetSample(i).Value).ToArray();
        }

        [Fact]
        public void ATraceIsDownloadedStartedReadAndStoppedOnTheController()
        {
            byte[] memory = _plc.Area(CompileContext.DATA_AREA);
            // The asserts expect nCount to read 7 from offset 0 and rValue to read 2.5 from offset
            // 4 of the data area.
            BitConverter.GetBytes((short)7).CopyTo(memory, 0);
            BitConverter.GetBytes(2.5f).CopyTo(memory, 4);
            TraceEditor editor = OpenTrace("Trace", "PLC_PRG.nCount", "PLC_PRG.rValue");

            Run<DownloadTrace>();
            // After the download, the controller holds a packet named after the application and
            // the trace, and that packet is already running before StartTrace.
            Assert.Contains("App.Trace", _plc.Trace.PacketNames);
            Assert.True(_plc.Trace.IsRunning("App.Trace"));
            Run<StartTrace>();
            // RunUntil pumps messages so the editor's timer can fetch the state and the samples.
            RunUntil(() => editor.IsRunning());
            // Every signal needs more than one sample, and every sample so far must carry the
            // value written.
            RunUntil(() => editor.Record.Signals.All(s => s.Buffer.SampleCount > 1));
            Assert.All(Values(editor.Record.Signals[0]), v => Assert.Equal(7.0, v));
            Assert.All(Values(editor.Record.Signals[1]), v => Assert.Equal(2.5, v));

            BitConverter.GetBytes((short)-3).CopyTo(memory, 0);
            // Changing the INT to -3 must show up as the newest sample of the first signal.
            RunUntil(() => Values(editor.Record.Signals[0]).Last() == -3.0);
            TraceBuffer buffer = editor.Record.Signals[0].Buffer;
            // Each sample is compared with the one before it, so the timestamps must strictly
            // increase across the whole buffer.
            Assert.True(Enumerable.Range(1, buffer.SampleCount - 1).All(i => buffer.GetSample(i).TimeStamp > buffer.GetSample(i - 1).TimeStamp));

            Run<StopTrace>();
            RunUntil(() => !editor.IsRunning());
            Assert.False(_plc.Trace.IsRunning("App.Trace"));

            // The configuration on the controller is uploaded into the trace object.
            Configure(editor.ObjectGuid, "OtherTask", "PLC_PRG.nCount");
            Run<UploadTrace>();
            // Save(true) stores the editor's record, which now holds the uploaded configuration,
            // in the trace object that is read next.
            editor.Save(true);
            ITraceRecord uploaded = ((ITraceObject6)_om.GetObjectToRead(_project.Handle, editor.ObjectGuid).Object).Record;
            Assert.Equal("MainTask", uploaded.stTaskName);
            Assert.Equal(new[] { "PLC_PRG.nCount", "PLC_PRG.rValue" }, uploaded.VariableList.Cast<ITraceVariable>().Select(v => v.stVariableName));
        }

        [Fact]
        public void ATraceOfAVariableTheApplicationDoesNotDeclareIsNotDownloaded()
        {
            // PLC_PRG declares no nMissing.
            TraceEditor editor = OpenTrace("BadTrace", "PLC_PRG.nCount", "PLC_PRG.nMissing");
            Run<DownloadTrace>();
            // No packet reaches the controller, and the editor does not run.
            Assert.DoesNotContain("App.BadTrace", _plc.Trace.PacketNames);
            Assert.False(editor.IsRunning());
        }
    }
}
