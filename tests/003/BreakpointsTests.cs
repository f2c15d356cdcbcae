/*
 * Tests for the breakpoint manager, the breakpoint and callstack views created from their
 * factories, and the breakpoint batch commands, first offline and then online against a simulated
 * controller. The views follow the manager's list as a breakpoint is set, disabled and cleared.
 * The online test builds a device, a PLC logic object, an application and an ST program, then
 * compiles and logs in through the local gateway. It compares what the manager does with the
 * breakpoints the simulated application holds, both through the manager and through the commands
 * at the cursor of the POU's editor. Its outer finally removes the compile context, the simulated
 * application, the gateway and the temporary description file even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Utilities;
using Tests.P089;
using Xunit;

namespace Tests.P003
{
    /// <summary>
    /// The breakpoint manager as the host creates it, its views from their factories, and the
    /// breakpoint commands found by their batch words.
    /// </summary>
    [Collection("Projects of the engine")]
    public class BreakpointsTests
    {
        /// <summary>
        /// xUnit constructs the class once per test, so the engine is initialized before every
        /// test.
        /// </summary>
        public BreakpointsTests()
        {
            SystemInstances.Engine.Initialize();
        }

        [Fact]
        public void ABreakpointSetThroughTheManagerIsListedInTheBreakpointViewUntilCleared()
        {
            using (var project = new TestProject())
            {
                // The breakpoint view and then the callstack view are created from their view
                // factories.
                var factory = (IViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{DF48A931-91FB-4e9e-B733-A80EEE0654BA}"));
                var view = (BreakpointView)factory.Create();
                var callstack = (CallstackView)((IViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{3060F8FC-A541-4840-A60F-3E4CF3FAB824}"))).Create();
                // The manager comes from APEnvironment, and its breakpoints are seen by every view
                // created above.
                BPManager manager = APEnvironment.BPMgr;
                Assert.Empty(view.Items);
                Assert.Empty(callstack.Items);

                // The breakpoint uses a new application GUID and a new POU GUID, position 5, no
                // condition and hit count Always; no controller is involved.
                IBP bp = manager.CreateBreakpoint(Guid.NewGuid(), project.Handle, Guid.NewGuid(), 5, string.Empty, null, HitCountCondition.Always, -1);
                Assert.True(manager.SetBreakpoint(bp));
                Assert.Equal(new[] { bp }, manager.GetBreakpoints(bp.ApplicationGuid));
                Assert.Single(view.Items);
                // Column 1 of the row shows the position, here "5".
                Assert.Equal("5", view.Items[0].SubItems[1].Text);

                manager.DisableBreakpoint(bp);
                Assert.False(bp.IsEnabled);
                // Column 3 shows the enabled state, "False" after disabling.
                Assert.Equal("False", view.Items[0].SubItems[3].Text);
                manager.ClearBreakpoint(bp);
                // Clearing removes the breakpoint from the manager and the row from the view.
                Assert.Empty(manager.GetBreakpoints());
                Assert.Empty(view.Items);
                view.Dispose();
                callstack.Dispose();
            }
        }

        [Fact]
        public void TheBreakpointCommandsAreFoundByTheirWordsAndAreDisabledWithoutAnOnlineEditor()
        {
            foreach (string words in new[] { "breakpoints enable", "breakpoints disable", "breakpoints toggle" })
            {
                string[] arguments;
                // FindBatchCommand matches the split words and hands back the words left over as
                // arguments.
                IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words.Split(' '), out arguments);
                Assert.NotNull(command);
                // With no frame and no online editor, every breakpoint command is disabled, and
                // running it as a batch throws BatchInteractiveException even with no arguments.
                Assert.False(command.Enabled);
                Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(new string[0]));
            }
        }

        /// <summary>
        /// Runs a batch command by its words, failing with the words as the message when the
        /// command is disabled.
        /// </summary>
        static void Run(string stWords)
        {
            string[] arguments;
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(stWords.Split(' '), out arguments);
            Assert.True(command.Enabled, stWords);
            command.ExecuteBatch(arguments);
        }

        /// <summary>
        /// A project with a controller, an application and a POU of structured text, compiled and
        /// logged in to the simulated controller behind the local gateway: a breakpoint set and
        /// enabled at the second statement is held by the controller, disabled and cleared it is gone;
        /// so it is when the commands toggle, disable and enable it at the cursor of the POU's editor.
        /// </summary>
        [Fact]
        public void ABreakpointIsSetOnlineInTheControllerAndRemovedWhenDisabledOrCleared()
        {
            IOnlineManager3 onlineMgr = (IOnlineManager3)SystemInstances.OnlineMgr;
            // The local gateway driver, looked up by its GUID; Single throws unless exactly one
            // matches.
            IGatewayDriver driver = onlineMgr.GetGatewayDrivers().Single(d => d.DriverGuid == LocalGatewayDriver.DRIVER_GUID);
            // Removed again in the outer finally.
            IGateway gateway = onlineMgr.AddGateway("Tests003", driver.DriverGuid, driver.CreateParams());
            SimulatedDevice plc = SimulatedDevice.Find(SimulatedDevice.DEFAULT_ADDRESS);
            // An application named "App" in the run state is added to the simulated device at the
            // default address and removed in finally.
            var plcApp = new SimulatedApplication("App", ApplicationState.run);
            plc.Applications.Add(plcApp);
            // A temporary device description file, deleted in finally.
            string stDescription = Path.GetTempFileName();
            File.WriteAllText(stDescription, "<DeviceDescription><Device><DeviceIdentification><Type>4102</Type><Id>0000 1234</Id>"
                + "<Version>3.5.15.0</Version></DeviceIdentification><DeviceInfo><Name>PLC</Name></DeviceInfo></Device></DeviceDescription>");
            // Declared before try so the outer finally can reach them.
            Guid appGuid = Guid.Empty;
            IOnlineApplication onlApp = null;
            try
            {
                using (var project = new TestProject())
                {
                    IObjectManager om = SystemInstances.ObjectMgr;
                    var device = GenericDeviceObject.FromDescription(stDescription);
                    var settings = (DeviceCommunicationSettings)device.CommunicationSettings;
                    settings.Gateway = gateway.GatewayGuid;
                    // The device talks to the simulated device through the new gateway at the
                    // default address.
                    settings.Address = driver.CreateDeviceAddress(SimulatedDevice.DEFAULT_ADDRESS);
                    Guid deviceGuid = om.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), device, "PLC", -1);
                    Guid logic = om.AddObject(project.Handle, deviceGuid, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{40b404f9-e5dc-42c6-907f-c89f4a517386}")), "Plc Logic", -1);
                    // The application sits under the PLC logic object, which sits under the
                    // device.
                    appGuid = om.AddObject(project.Handle, logic, Guid.NewGuid(), ((IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"))).Create(), "App", -1);
                    var pou = POUObjectTests.CreatePOU("PROGRAM PLC_PRG\nVAR x, y : INT; END_VAR\n", PELTELOR.ElreVia.POUObject.POULevel.Program);
                    ((ISTImplementationObject)pou.Implementation).TextDocument.Text = "x := x + 1;\ny := x;\n";
                    Guid pouGuid = om.AddObject(project.Handle, appGuid, Guid.NewGuid(), pou, "PLC_PRG", -1);
                    project.Project.ActiveApplication = appGuid;

                    // The application must compile and log in before a breakpoint can reach the
                    // controller.
                    Assert.True(((ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(appGuid));
                    onlApp = SystemInstances.OnlineMgr.GetApplication(appGuid);
                    Assert.True(onlApp.Login(false));

                    var text = ((ISTImplementationObject)((PELTELOR.ElreVia.POUObject.IPOUObject)om.GetObjectToRead(project.Handle, pouGuid).Object).Implementation).TextDocument;
                    BPManager manager = APEnvironment.BPMgr;
                    IBP bp = manager.CreateBreakpoint(appGuid, project.Handle, pouGuid, PositionHelper.CombinePosition(text.GetLineId(1), 0), string.Empty, null, HitCountCondition.Always, -1);
                    Assert.True(manager.SetBreakpoint(bp));
                    Assert.True(manager.EnableBreakpoint(bp));
                    // The controller holds a single breakpoint in the code area at offset 4.
                    Assert.Equal(new[] { Tuple.Create(CompileContext.CODE_AREA, 4u) }, plcApp.Breakpoints);

                    // Disabling removes the breakpoint from the controller; clearing after
                    // re-enabling removes it from the controller and from the manager.
                    manager.DisableBreakpoint(bp);
                    Assert.Empty(plcApp.Breakpoints);
                    Assert.True(manager.EnableBreakpoint(bp));
                    manager.ClearBreakpoint(bp);
                    Assert.Empty(plcApp.Breakpoints);
                    Assert.Empty(manager.GetBreakpoints(appGuid));

                    IBP nowhere = manager.CreateBreakpoint(appGuid, project.Handle, pouGuid, PositionHelper.CombinePosition(text.GetLineId(2), 0), string.Empty, null, HitCountCondition.Always, -1);
                    Assert.False(manager.SetBreakpoint(nowhere));

                    // The commands act at the cursor of the POU's editor in front, online on the application.
                    var frame = new Frame();
                    SystemInstances.Engine.Frame = frame;
                    try
                    {
                        frame.Show();
                        IEditorView editor = frame.OpenEditorView(om.GetMetaObjectStub(project.Handle, pouGuid), Guid.Empty, null);
                        ((PELTELOR.ElreVia.OnlineUI.IHasOnlineMode)editor).OnlineState = new PELTELOR.ElreVia.OnlineUI.OnlineState { OnlineApplication = appGuid, InstancePath = string.Empty };
                        // The commands act at this cursor, the same line and column as bp above.
                        editor.Select(PositionHelper.CombinePosition(text.GetLineId(1), 0), 0);
                        Run("breakpoints toggle");
                        Assert.Equal(new[] { Tuple.Create(CompileContext.CODE_AREA, 4u) }, plcApp.Breakpoints);
                        Run("breakpoints disable");
                        Assert.Empty(plcApp.Breakpoints);
                        Run("breakpoints enable");
                        Assert.Single(plcApp.Breakpoints);
                        // The second toggle removes the breakpoint from the controller and from
                        // the manager.
                        Run("breakpoints toggle");
                        Assert.Empty(plcApp.Breakpoints);
                        Assert.Empty(manager.GetBreakpoints(appGuid));
                    }
                    finally
                    {
                        // Unset before the frame is disposed.
                        SystemInstances.Engine.Frame = null;
                        frame.Dispose();
                    }
                    onlApp.Logout();
                }
            }
            finally
            {
                // Cleanup in reverse order of setup.
                CompileContext.Remove(appGuid);
                plc.Applications.Remove(plcApp);
                onlineMgr.RemoveGateway(gateway.GatewayGuid);
                File.Delete(stDescription);
            }
        }
    }
}
