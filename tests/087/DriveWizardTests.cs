using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using EvreZo.Common;
using EvreZo.Common.Firmware;
using EvreZo.Inverter.BrilaVia.Model.Managers;
using EvreZo.Inverter.BrilaVia.Model.State_Machine;
using EvreZo.Inverter.BrilaVia.ViewModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using SciChart.Charting.Visuals.Axes;
using Tests.P089;
using Xunit;

namespace Tests.P087
{
    /// <summary>
    /// The logic beneath the drive tool's wizard. The wizard itself does not load under Mono: its
    /// manager's interface names WPF's printing (ReachFramework) and the drive view's factory
    /// implements 039's WPF view factory, so the wizard, its pages and the drive view are followed
    /// through the code. Tested here: the page state machine that leads from page to page, the
    /// store's macros, the drive hardware check, the firmware file's drive type and the scope's axes.
    /// </summary>
    public class DriveWizardTests
    {
        [Fact]
        public void TheCfcEditorViewFactoryTakesProgramUnitsUnderTheDriveToolsProfilesOnly()
        {
            var factory = (IEditorViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{8048FFC2-69D2-4B62-9077-D216C1504EB5}"));
            string profile = ComponentManager.Singleton.ActiveProfileName;
            try
            {
                ComponentManager.Singleton.ActiveProfileName = "QuickTool.profile";
                Assert.True(factory.AcceptsObjectType(typeof(IPOUObject), new Type[0]));
                Assert.False(factory.AcceptsObjectType(typeof(object), new Type[0]));
                ComponentManager.Singleton.ActiveProfileName = "ElreVia.profile";
                Assert.False(factory.AcceptsObjectType(typeof(IPOUObject), new Type[0]));
            }
            finally
            {
                ComponentManager.Singleton.ActiveProfileName = profile;
            }
        }

        [Fact]
        public void ThePageStateMachineLeadsOnByTheFirstRuleOfTheTaskAndPageThatAllowsIt()
        {
            var machine = new PageStateMachine();
            machine.AddTransitionRule(new AlwaysPageTransition(1, 0, 1));
            machine.AddTransitionRule(new ValidPageTransition(1, 1, 2));
            machine.AddTransitionRule(new AlwaysPageTransition(1, 1, 3));
            machine.AddTransitionRule(new AlwaysPageTransition(2, 0, 7));

            Assert.Equal(1, machine.NextPage(1, 0, false));
            Assert.Equal(7, machine.NextPage(2, 0, false));
            // A VALID rule leads on from a valid page only; the next rule of the page then holds.
            Assert.Equal(2, machine.NextPage(1, 1, true));
            Assert.Equal(3, machine.NextPage(1, 1, false));
            Assert.Equal(-1, machine.NextPage(1, 2, true));
            Assert.Equal(-1, machine.NextPage(3, 0, true));
        }

        [Fact]
        public void TheStoreTakesItsMacrosAnewAndDropsTheChoice()
        {
            var store = new StoreManager();
            store.Configure(XElement.Parse(@"<Store>
                <Macro name='Pump' shortDescription='s' fullDescription='f' price='0' archiveUrl='a'
                  thumbnail='http://localhost/t.png' diagram='http://localhost/d.png' manualUrl='m' />
                <Other name='x' /></Store>"));
            Assert.Equal("Pump", Assert.Single(store.StoreMacros).Name);
            Assert.Equal(new Uri("http://localhost/d.png"), store.StoreMacros[0].Diagram);
            store.SelectedMacro = store.StoreMacros[0];

            var macros = store.StoreMacros;
            store.Configure(new XElement("Store"));
            Assert.Same(macros, store.StoreMacros);
            Assert.Empty(macros);
            Assert.Null(store.SelectedMacro);
        }

        [Fact]
        public void ADriveHasHardwareErrorsWhenWhatTheProjectRequiresIsNotFitted()
        {
            // Names match whatever their case; what the project leaves empty is not checked.
            Assert.False(DriveHardwareManager.HasErrors(Fake.Of<IInverterDrive10>(
                "PowerStack", "400V 16A", "PowerStackRequired", "400v 16a", "Option", "EtherCAT", "CommsOptionRequired", "")));
            Assert.True(DriveHardwareManager.HasErrors(Fake.Of<IInverterDrive10>(
                "PowerStack", "400V 16A", "PowerStackRequired", "400V 16A", "SystemOptionRequired", "SO1", "SystemOptionFitted", "SO2")));
            Assert.True(DriveHardwareManager.HasErrors(Fake.Of<IInverterDrive10>("CommsOptionRequired", "PROFINET")));
            Assert.True(DriveHardwareManager.HasErrors(Fake.Of<IInverterDrive10>("IoOptionRequired", "GPIO", "IO", "None")));
            Assert.False(DriveHardwareManager.HasErrors(null));
        }

        [Fact]
        public void AFirmwareFilesDriveTypeComesFromItsVersion()
        {
            Func<string, InverterType> driveType = version => new EvreZo.Inverter.BrilaVia.Model.Firmware(
                Fake.Of<IFirmwareFile1>("FwVersion", version), "f.zip").DriveType;
            Assert.Equal(InverterType.Ax, driveType("1.9"));
            Assert.Equal(InverterType.Gx, driveType("2.10"));
            Assert.Equal(InverterType.Yx, driveType("3.0"));
            Assert.Equal(InverterType.Sx, driveType("4"));
            Assert.Equal(InverterType.AC30V, driveType("9.1"));
        }

        [Fact]
        public void TheScopesAxesFollowAMirroredListThatHasAnAxisReplacedOrIsCleared()
        {
            var source = new ObservableCollection<IAxis> { Fake.Of<IAxis>("Id", "A"), Fake.Of<IAxis>("Id", "B") };
            var axes = new ThreadSafeAxisCollection();
            axes.AddCollection(source);
            source[0] = Fake.Of<IAxis>("Id", "C");
            Assert.Equal(new[] { "B", "C" }, axes.Select(a => a.Id));
            source.Clear();
            Assert.Empty(axes);
        }
    }
}
