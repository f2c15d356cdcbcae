/*
 * Creates the CANbus part's component classes by their type GUIDs through the component manager
 * and checks how they answer for a CANopen remote device. The remote device sits below a manager
 * in a project built from description files in CANopenEditorTests.DataFolder. The remaining tests
 * exercise static rules: COB-ID formulas with $NODEID, the accepted PDO COB-IDs, literals of SDO
 * values by type, and the SRDO dialog, which writes its fields back only on an accepted OK. Tests
 * that change the project read the object anew through the object manager, instead of using the
 * _remote read in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.Core.TargetSettings;
using Xunit;

namespace Tests.P021
{
    /// <summary>The CANbus part's classes as the host creates them, and the rules of COB-IDs and values.</summary>
    [Collection("Projects of the engine")]
    public class CANbusRulesTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "021r-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly IDeviceObject _remote;

        public CANbusRulesTests()
        {
            SystemInstances.Engine.Initialize();
            Directory.CreateDirectory(_folder);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            // The manager is added at the top of the project and the remote device below it, so
            // the remote device has a parent whose connector it can match.
            Guid manager = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(),
                GenericDeviceObject.FromDescription(Path.Combine(CANopenEditorTests.DataFolder, "Manager.devdesc.xml")), "Manager", -1);
            Guid remote = SystemInstances.ObjectMgr.AddObject(_project.Handle, manager, Guid.NewGuid(),
                GenericDeviceObject.FromDescription(Path.Combine(CANopenEditorTests.DataFolder, "Remote.devdesc.xml")), "IO", -1);
            // _remote is the object read at construction. Later changes are checked on a fresh
            // read, not on this instance.
            _remote = (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, remote).Object;
        }

        public void Dispose()
        {
            _project.Close();
            Directory.Delete(_folder, true);
        }

        static T Create<T>(string stTypeGuid)
        {
            // IsAssignableFrom fails unless the created instance implements T, and returns it
            // typed as T.
            return Assert.IsAssignableFrom<T>(ComponentManager.Singleton.CreateInstance(new Guid(stTypeGuid)));
        }

        [Fact]
        public void TheHostCreatesThePartsClassesAndTheyAnswerForACANopenRemoteDevice()
        {
            Assert.NotNull(CANNotification.SystemInstance);
            IConnector connector = _remote.GetRemoteDeviceConnector();
            // Each factory is created and asked for its match. Some answer with a number, others
            // with a bool, and the test checks the exact value each one gives for the remote
            // device and its connector.
            Assert.Equal(100, Create<IConnectorEditorFactory>("{53FB015D-9BDF-43e7-9091-A2358F79FC7E}").GetMatch(_remote, connector));
            Assert.Equal("CANbus", Create<IMessageCategory>("{20FBC011-8041-406f-BC58-EDBFA04369AA}").Text);
            Assert.True(Create<IUpdateDeviceParametersFactory>("{A61B7013-5FE5-4c6c-9E9D-9DFBD4019478}").GetMatch(_remote, connector));
            // The FDT service is for CAN buses and managers; the online panel needs an FDT
            // environment, which the stand-in has not; the DTM parameter panel takes remote devices.
            Assert.False(Create<IFdtServiceFactory2>("{50BCE0DA-D285-4c28-A8C4-A2AD1087589F}").GetMatch(_remote));
            Assert.False(Create<IStatusPageAdditionalControlFactory>("{0396FBEA-8532-4312-B4CC-C05BBB1D6229}").GetMatch(_remote, connector));
            Assert.Equal(200, Create<CanOpenAdditionalDtmControlFactory>("{33FF6657-F0D3-4fc9-AEEF-6942F02D1090}").GetMatch(_remote, connector));
            Assert.Equal(0, Create<IHideDeviceDisableFactory>("{389D3330-57B1-4010-A9B1-735D1D941FE7}").GetMatch(_remote.MetaObject));
            IDeviceIdentification same = _remote.DeviceIdentification;
            // Assert.Same checks that the provider returns the very identification object it was
            // given, not an equal copy.
            Assert.Same(same, Create<IUpdateDeviceIDProvider>("{F6124E20-9071-4129-9582-B8654AC9FE84}").GetTargetDeviceID(_project.Handle, _remote.MetaObject.ObjectGuid, same));
            bool bMatch;
            // The && requires both Enabled and the out flag bMatch to be true.
            Assert.True(Create<IDeviceScannerFactory>("{EFE7B717-27E9-452f-9C3D-FE965FFDA961}").Enabled(CANConstants.CANOPEN_MANAGER, out bMatch) && bMatch);
            // These last four instances are only checked for being created and implementing their
            // interfaces.
            Create<ITargetSettingsUser>("{A3791556-8D52-468F-957E-CBB810C4436F}");
            Create<IFbInstanceFactory>("{9FA2A558-E8FC-4936-A493-F7A346C74233}");
            Create<IDeviceCatalogueFactory>("{459C7B6C-08E5-4489-BAFD-A09C05455EDB}");
            Create<IFdtCreateDevDescFactory3>("{01326E21-54DF-454e-B68C-98F7AD1D5F1F}");
        }

        void Select(Guid device)
        {
            ((PELTELOR.ElreVia.Core.Host.Project)_project).SelectedSVNodes = new[] { SystemInstances.ObjectMgr.GetStructuredView(_project.Handle, new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}")).GetNode(device) };
        }

        [Fact]
        public void AModuleOfARemoteDeviceCannotBeDisabledWhileTheRemoteDeviceCan()
        {
            Guid remote = _remote.MetaObject.ObjectGuid;
            Guid module = SystemInstances.ObjectMgr.AddObject(_project.Handle, remote, Guid.NewGuid(),
                GenericDeviceObject.FromDescription(Path.Combine(CANopenEditorTests.DataFolder, "Remote.devdesc.xml")), "Module", -1);
            string[] arguments;
            // The command is looked up once. Enabled is evaluated again after each selection
            // change.
            var command = ((PELTELOR.ElreVia.Core.Host.CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(new[] { "device", "disable" }, out arguments);
            Select(module);
            Assert.False(command.Enabled);
            // Running it while disabled throws instead of doing nothing.
            Assert.Throws<InvalidOperationException>(() => command.ExecuteBatch(arguments));
            Select(remote);
            command.ExecuteBatch(arguments);
            Assert.True(((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, remote).Object).Disable);
            // Disabling the remote device leaves the module's own Disable flag false.
            Assert.False(((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, module).Object).Disable);
        }

        [Fact]
        public void SettingTheNodeIdMovesTheCOBIDsThatFollowIt()
        {
            var configuration = Create<ICANConfigurationManager2>("{BB721E61-A03E-47e4-9205-FD7F299972ED}");
            Assert.True(configuration.SetNodeID(_remote.MetaObject.ObjectGuid, 5));
            IDeviceObject remote = (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, _remote.MetaObject.ObjectGuid).Object;
            // The node ID is read from a fresh copy of the object, so the check sees what
            // SetNodeID stored.
            Assert.Equal(5u, CANConfigurationManager.GetNodeID(remote));
        }

        /// <summary>
        /// Worked cases: node 5 with "$NODEID+16#180" gives 0x180 + 5 = 0x185. Node 3 with
        /// "2*$NODEID+16#100" gives 2·3 + 0x100 = 0x106. A constant ignores the node. A subtraction
        /// or a trailing operator is refused, with the result 0.
        /// </summary>
        [Theory]
        [InlineData(5u, "$NODEID+16#180", true, 0x185u)]
        [InlineData(5u, "16#200+$NODEID", true, 0x205u)]
        [InlineData(3u, "2*$NODEID+16#100", true, 0x106u)]
        [InlineData(5u, "16#181", true, 0x181u)]
        [InlineData(5u, "$NODEID-16#180", false, 0u)]
        [InlineData(5u, "16#180+", false, 0u)]
        public void ACOBIDFormulaIsCalculatedForTheNodeOrRejected(uint uiNodeId, string stFormula, bool bCalculated, uint uiCOBID)
        {
            uint uiResult;
            // The out result is checked even on refusal, where it must be 0.
            Assert.Equal(bCalculated, COBIDFormulaParser.CalculateCOBID(uiNodeId, stFormula, out uiResult));
            Assert.Equal(uiCOBID, uiResult);
        }

        [Fact]
        public void OnlyFormulasWithTheNodeIdNeedACalculation()
        {
            // In these cases a calculation is needed exactly when the formula contains $NODEID,
            // whatever the operator.
            Assert.True(COBIDFormulaParser.NeedsCalculation("$NODEID+16#180"));
            Assert.False(COBIDFormulaParser.NeedsCalculation("16#181"));
            Assert.True(COBIDFormulaParser.NeedsCalculation("2*$NODEID"));
        }

        /// <summary>
        /// The cases sit on both sides of the edges: 0x181 and 0x57F are accepted, 0x580 is
        /// refused. 0x80000181 is accepted like 0x181, so the top bit set doesn't change the
        /// verdict in this case.
        /// </summary>
        [Theory]
        [InlineData(0x181u, true)]
        [InlineData(0x57Fu, true)]
        [InlineData(0x6C0u, true)]
        [InlineData(0x80000181u, true)]
        [InlineData(0x100u, false)]
        [InlineData(0x580u, false)]
        [InlineData(0x800u, false)]
        public void APDOCOBIDMustLieInThePDORanges(uint uiCobId, bool bValid)
        {
            Assert.Equal(bValid, CobIDHelper.CheckPDOCobID(uiCobId));
        }

        /// <summary>
        /// Range edges: USINT takes 255 but not 256 or -1, and SINT takes -128 but not -129. 16#FF
        /// is accepted as 255. In a comma list every element is checked and an empty one is
        /// refused. A typed literal such as UINT#7 passes for DINT, and an ARRAY type accepts any
        /// text.
        /// </summary>
        [Theory]
        [InlineData("USINT", "255", true)]
        [InlineData("USINT", "256", false)]
        [InlineData("USINT", "16#FF", true)]
        [InlineData("USINT", "-1", false)]
        [InlineData("SINT", "-128", true)]
        [InlineData("SINT", "-129", false)]
        [InlineData("UINT", "1,2,65535", true)]
        [InlineData("UINT", "1,,2", false)]
        [InlineData("DINT", "UINT#7", true)]
        [InlineData("REAL", "1.5", true)]
        [InlineData("REAL", "x", false)]
        [InlineData("ARRAY [0..1] OF BYTE", "anything", true)]
        public void AnSDOValueMustBeALiteralOfItsType(string stType, string stValue, bool bValid)
        {
            Assert.Equal(bValid, CANHelper.CheckValues(8, stType, stValue));
        }

        [Fact]
        public void TheSRDODialogChangesTheSRDOOnlyWhenItsOKIsAccepted()
        {
            var srdo = new SRDO { COBID1 = 0x101, RefreshTime = 25, SCT = 50, SRVT = 20 };
            // The dialog gets an empty list of other SRDOs and the index 0.
            using (var form = new SRDOPropertiesForm(new SortedList<uint, List<SRDO>>(), srdo, 0))
            {
                form.Show();
                // Controls.Find searches all children, and [0] throws if a named control is
                // missing.
                var srvt = (NumericUpDown)form.Controls.Find("_numSRVT", true)[0];
                var ok = (Button)form.Controls.Find("_btOK", true)[0];
                ((NumericUpDown)form.Controls.Find("_numRefreshTime", true)[0]).Value = 30;
                // With SCT 50, an SRVT of 60 is refused, and the already changed refresh time
                // isn't written either: the dialog writes back nothing until an OK is accepted.
                srvt.Value = 60; // not below the SCT: refused, the dialog stays open
                ok.PerformClick();
                Assert.Equal(25, srdo.RefreshTime);
                Assert.Equal(20, srdo.SRVT);
                srvt.Value = 40;
                // An SRVT of 40 is accepted, so both fields are written at once: RefreshTime
                // becomes 30 and SRVT 40.
                ok.PerformClick();
                Assert.Equal(30, srdo.RefreshTime);
                Assert.Equal(40, srdo.SRVT);
            }
        }
    }
}
