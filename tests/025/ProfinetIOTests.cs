/*
 * Checks that the PROFINET IO plug-in's classes are created by the host's component manager, and
 * that its parts work inside a live engine project. The constructor initializes the engine and
 * creates a fresh project in a temporary folder before each test. Dispose closes that project and
 * deletes the folder. ConvertedDescription runs the GSDML converter on the shared test file and
 * writes a device description that the frame tests add below a controller, which itself sits below
 * a PLC. Tests that open editors set the engine's Frame first and reset and dispose it in a
 * finally block, so no frame outlives its test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO;
using Xunit;

namespace Tests.P025
{
    /// <summary>The PROFINET IO plug-in's jobs as the host joins them, on a project with a converted device.</summary>
    [Collection("Projects of the engine")]
    public class ProfinetIOTests : IDisposable
    {
        /// <summary>
        /// A PLC with one parent connector on the Ethernet interface, used as the top of the device
        /// tree.
        /// </summary>
        internal const string PlcDescription = "<DeviceDescription><Device><DeviceIdentification><Type>4102</Type><Id>0000 1234</Id>"
            + "<Version>3.5.15.0</Version></DeviceIdentification><DeviceInfo><Name>PLC</Name></DeviceInfo>"
            + "<Connector connectorId='1' moduleType='4096' role='parent' interface='Common.Ethernet' /></Device></DeviceDescription>";

        /// <summary>
        /// The controller's parent connector on the PNIO2 interface takes the slaves; its child
        /// connector on the Ethernet interface matches the PLC's parent connector, so it can be
        /// added below the PLC.
        /// </summary>
        internal const string ControllerDescription = "<DeviceDescription><Device><DeviceIdentification><Type>80</Type><Id>Controller</Id><Version>1.0.0.0</Version></DeviceIdentification>"
            + "<DeviceInfo><Name>Controller</Name></DeviceInfo><Connector connectorId='1' moduleType='80' role='parent' interface='Common.PNIO2' />"
            + "<Connector connectorId='2' moduleType='4097' role='child' interface='Common.Ethernet' /></Device></DeviceDescription>";

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, named with a
        /// GUID of 32 hex digits and no hyphens.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "025-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Not readonly: the save test replaces it with the reopened project, and Dispose then
        /// closes that one.
        /// </summary>
        IProject _project;

        public ProfinetIOTests()
        {
            // The engine must be initialized before a project can be created through it.
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
        }

        public void Dispose()
        {
            // The project is closed before its folder and all its contents are deleted.
            _project.Close();
            Directory.Delete(_folder, true);
        }

        /// <summary>The device description that the GSDML converter makes of the test file's access point.</summary>
        internal static string ConvertedDescription(string stFolder)
        {
            // The component manager creates the factory from its class GUID; the casts throw if it
            // or its converter is of another type.
            var converter = (GsdmlDeviceDescriptionConverter)((IDeviceDescriptionConverterFactory)ComponentManager.Singleton
                .CreateInstance(new Guid("{6066AEF4-F19A-41ac-A249-721BDAE32D40}"))).Create();
            using (Stream stream = File.OpenRead(GsdmlTests.GsdmlFile))
                converter.Import(stream, GsdmlTests.GsdmlFile);
            // The description refers to its GSDML file beside it, as the repository installs them.
            File.Copy(GsdmlTests.GsdmlFile, Path.Combine(stFolder, Path.GetFileName(GsdmlTests.GsdmlFile)));
            // The description is written into the folder it was given, next to the copy of the
            // GSDML file.
            string stPath = Path.Combine(stFolder, "device.devdesc.xml");
            using (Stream output = File.Create(stPath))
                converter.GetDeviceDescription(0, output);
            // Callers get the file path, not the XML itself, and load it with
            // GenericDeviceObject.FromDescription.
            return stPath;
        }

        [Fact]
        public void EachClassOfThePlugInIsCreatedByTheComponentManager()
        {
            // Each GUID must give a non-null instance; the first null stops the test at that GUID.
            foreach (string stGuid in new[] { "{D5547AAF-8F86-4083-8922-B7CE3538DF7B}", "{F5DD0250-DC02-4906-B025-DBC3BC450B27}", "{D9BD72BA-EC70-436C-B8DE-E41BADA5D7E8}",
                "{F4EDA8FA-0633-4BD6-B0B0-DCFA60B787D7}", "{D4860961-E044-44FF-B694-A5B0B83771A6}", "{8FB9A56D-F7CA-4bcb-9C91-A9F5BFD1DD05}",
                "{32AF40AC-EB08-4906-8A88-550476259782}", "{6066AEF4-F19A-41ac-A249-721BDAE32D40}", "{657BB752-68E4-4ef6-A654-6D13F38A3C55}",
                "{18E1EC9D-B571-4cfb-9E3D-D94DD05B3F7F}", "{1D64F419-0287-4a70-863E-62CE33DC3242}", "{3ABF5ACD-9882-4453-8DB0-DF53866F9F8D}" })
                Assert.NotNull(ComponentManager.Singleton.CreateInstance(new Guid(stGuid)));
            // The configuration controller is a system instance looked up by its interface's full
            // name, not by a GUID.
            Assert.IsType<PELTELOR.ElreVia.ProfinetIO.Config.ConfigController>(ComponentManager.Singleton.InstanceFactory.GetSystemInstance("PELTELOR.ElreVia.ProfinetIO.Config.IConfigController"));
        }

        [Fact]
        public void AStationNameWithAnApostropheIsStoredAsAnIECStringAndReadBack()
        {
            // Inserts a host parameter set holding the station name, an std:STRING defaulting to
            // '', into the controller's PNIO2 connector.
            var controller = GenericDeviceObject.FromDescriptionText(ControllerDescription.Replace("interface='Common.PNIO2' />", "interface='Common.PNIO2'><HostParameterSet>" +
                Tests.P030.Devices.Parameter(ProfinetMasterConstants.PARAMETERSTATIONNAME, "std:STRING", "''") + "</HostParameterSet></Connector>"), _folder);
            IConnector connector = controller.Connectors.Cast<IConnector>().First();
            // An apostrophe and a dollar sign are the two characters that an IEC 61131-3 string
            // literal must escape.
            PELTELOR.ElreVia.ProfinetIO.Data.MasterData.UpdateMasterStationName(connector, "O'Neil $1");
            // Stored as an IEC literal in quotes with each escape doubled: "O'Neil $1" becomes
            // 'O$'Neil $$1', the ' as $' and the $ as $$.
            Assert.Equal("'O$'Neil $$1'", connector.HostParameterSet.GetParameter(ProfinetMasterConstants.PARAMETERSTATIONNAME).Value);
            // LoadMasterConfig undoes the escaping and gives back the text as it was set.
            Assert.Equal("O'Neil $1", PELTELOR.ElreVia.ProfinetIO.Data.MasterData.LoadMasterConfig(connector).StationName);
        }

        [Fact]
        public void AProjectWithTwoSlaveEditorsOpenIsSavedAndReadBack()
        {
            var frame = new Frame();
            // Editors open into the engine's frame, so the frame must be set before OpenEditorView
            // is called.
            SystemInstances.Engine.Frame = frame;
            try
            {
                Guid plc = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), GenericDeviceObject.FromDescriptionText(PlcDescription, _folder), "PLC", -1);
                Guid master = SystemInstances.ObjectMgr.AddObject(_project.Handle, plc, Guid.NewGuid(), GenericDeviceObject.FromDescriptionText(ControllerDescription, _folder), "Controller", -1);
                string stDescription = ConvertedDescription(_folder);
                frame.Show();
                // Storing one slave's editor makes the configuration controller adjust the other slave, which its editor holds.
                foreach (string stName in new[] { "TestIO", "TestIO2" })
                    frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, SystemInstances.ObjectMgr.AddObject(_project.Handle, master,
                        Guid.NewGuid(), GenericDeviceObject.FromDescription(stDescription), stName, -1)), Guid.Empty, null);
                // Lets the frame process its pending window messages for both open editors before
                // the project is saved.
                Application.DoEvents();
                Assert.True(_project.Save());
                // The path is read before Close, because it is needed to open the project again.
                string stPath = _project.Path;
                _project.Close();
                _project = SystemInstances.Engine.Projects.OpenProject(stPath);
                // Only device objects are compared, sorted by name; all four devices, including
                // both slaves, must be present after the reload.
                Assert.Equal(new[] { "Controller", "PLC", "TestIO", "TestIO2" }, SystemInstances.ObjectMgr.GetAllObjects(_project.Handle)
                    .Select(g => SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, g)).Where(mo => mo.Object is IDeviceObject).Select(mo => mo.Name).OrderBy(n => n));
            }
            finally
            {
                // Resetting the frame before disposing it keeps later tests from seeing a disposed
                // frame on the engine.
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }

        [Fact]
        public void TheSlaveEditorOpensOnAConvertedDeviceInTheFrame()
        {
            var frame = new Frame();
            SystemInstances.Engine.Frame = frame;
            try
            {
                // The controller sits in a PLC, as the configuration's reload reads it.
                Guid plc = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), GenericDeviceObject.FromDescriptionText(PlcDescription, _folder), "PLC", -1);
                Guid master = SystemInstances.ObjectMgr.AddObject(_project.Handle, plc, Guid.NewGuid(), GenericDeviceObject.FromDescriptionText(ControllerDescription, _folder), "Controller", -1);
                var device = GenericDeviceObject.FromDescription(ConvertedDescription(_folder));
                Guid guid = SystemInstances.ObjectMgr.AddObject(_project.Handle, master, Guid.NewGuid(), device, "TestIO", -1);
                frame.Show();
                // Console output is captured while the editor opens, so that the error lines it
                // prints can be checked.
                var output = new StringWriter();
                TextWriter console = Console.Out;
                Console.SetOut(output);
                IEditorView view;
                try
                {
                    view = frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, guid), Guid.Empty, null);
                    Application.DoEvents();
                }
                finally
                {
                    // Restored in finally, so a failing open doesn't leave the console redirected
                    // for later tests.
                    Console.SetOut(console);
                }
                // The editors and their pages load without an error.
                Assert.Equal("", string.Join("\n", output.ToString().Split('\n').Where(l => l.StartsWith("Error"))));
                var editorView = Assert.IsType<DeviceEditorView>(view);
                // The connector editor is matched by its type name.
                Assert.Contains(editorView.ConnectorEditors, editor => editor.GetType().Name == "PNIOSlaveConnectorEditor");
                // The slave's parameters page with its record data editor, registered on the device.
                var page = Assert.IsType<PNIOSlaveParametersPage>(editorView.Pages.First(p => p is PNIOSlaveParametersPage));
                // The Find searches the page's nested controls for "_userParameter"; exactly one
                // must be a UserParameterControl, and its controller must be set.
                Assert.NotNull(page.Controls.Find("_userParameter", true).OfType<PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.UserParameterControl>().Single().Controller);
                // The status page shows this part's online status control of the slave's connector.
                var status = Assert.IsType<StatusPage>(editorView.Pages.Last());
                // The status page is the last page, and its single additional control must point
                // back to this editor view.
                Assert.Same(editorView, Assert.IsType<PELTELOR.ElreVia.ProfinetIO.OnlineStatus.StatusPageControl>(status.AdditionalControls.Single()).ConnectorEditorFrame);
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Dispose();
            }
        }
    }
}
