/*
 * Tests the controller plug-in as the host joins it: its device editors and their pages, the
 * programs it generates, its system instances, its OEM customization and its licence check. Each
 * test owns a Devices helper with a project, and AddCpu builds the application structure, imports
 * the controller's description with its bindings and adds the controller through the batch add
 * command, the same path a user takes. The constructor reloads the OEM customization from the
 * shipped file, and Dispose removes any imported device from the repository before disposing the
 * devices.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeBase.Customization;
using CodeBase.Enuns;
using Evsatro.DiagramEditor.Plugin.Interface.IoMappings;
using Hadron.Bindings;
using Hadron.ModulePages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using Tests.P030;
using Xunit;

namespace Tests.P060
{
    /// <summary>The controller plug-in's editors, customization and system instances as the host joins them.</summary>
    [Collection("Projects of the engine")]
    public class HadronTests : IDisposable
    {
        /// <summary>
        /// Owns the project the tests add objects and devices to; Dispose disposes it after the
        /// device cleanup.
        /// </summary>
        readonly Devices _devices = new Devices();
        /// <summary>
        /// Set only by AddCpu; Dispose removes it from the repository only when a test imported it.
        /// </summary>
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification _cpu;

        public HadronTests()
        {
            // The OEM customization that 009 ships beside the assemblies gives the comments of the programs the controller's bindings generate.
            ResetOem("OEM.xml");
        }

        public void Dispose()
        {
            if (_cpu != null)
                Tests.P028.Repository.Instance.RemoveDevice(_cpu, null);
            _devices.Dispose();
        }

        /// <summary>
        /// Sets the customization file name and clears three private static caches of Oem by
        /// reflection, so the next access loads that file instead of keeping what an earlier test
        /// loaded.
        /// </summary>
        static void ResetOem(string stFileName)
        {
            Oem.OEMFileName = stFileName;
            foreach (string stField in new[] { "_oem", "_profiles", "_culture" })
                typeof(Oem).GetField(stField, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// A type guid may name a factory or the object itself: a factory is asked to Create the
        /// object, anything else is cast to IObject.
        /// </summary>
        static IObject Create(string stFactoryOrTypeGuid)
        {
            object created = ComponentManager.Singleton.CreateInstance(new Guid(stFactoryOrTypeGuid));
            return created is IObjectFactory ? ((IObjectFactory)created).Create() : (IObject)created;
        }

        Guid AddCpu()
        {
            // The controller's programs are written into the active application.
            Guid plcLogic = SystemInstances.ObjectMgr.AddObject(_devices.Project.Handle, Guid.Empty, Guid.NewGuid(), Create("{40b404f9-e5dc-42c6-907f-c89f4a517386}"), "Plc Logic", -1);
            // The application goes under Plc Logic and becomes the active application, where the
            // controller's programs are written.
            Guid application = SystemInstances.ObjectMgr.AddObject(_devices.Project.Handle, plcLogic, Guid.NewGuid(), Create("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"), "Application", -1);
            _devices.Project.ActiveApplication = application;
            // The controller sits on its bus; it is added as a user adds it, from its description in the device repository.
            _devices.Add(Guid.Empty, "Bus", "074B HX9000", null, "Pelrito.MII", new Type[0]);
            // Builds the controller's description with its binding types, those of the internal
            // points part included, imports it into the repository and keeps the identification
            // for Dispose.
            _cpu = Tests.P028.Repository.Instance.ImportDevice(_devices.Describe("Cpu", "074B HX3040", "Pelrito.HX3040", typeof(CpuBinding), typeof(CpuAlarmsBinding),
                typeof(CpuEngineeringBinding), typeof(CpuEventsGroupingBinding), typeof(CpuEventsGroupingAlarmBinding), typeof(CpuEventsRoutingBinding),
                typeof(Hadron.Bindings.Modules.Cpus.HX3040DataBinding), typeof(InternalPoints.Bindings.CpuInternalPointsBinding)), null);
            // The command finds its batch command by name and gets back the remaining words as
            // arguments, then runs it to add a device named Cpu under Bus from the imported
            // description.
            string[] arguments;
            ((PELTELOR.ElreVia.Core.Host.CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(
                new[] { "object", "add", "Device", "Bus", "Cpu", "4096", "074B HX3040", "1.0.0.0" }, out arguments).ExecuteBatch(arguments);
            // Single also asserts that exactly one object named Cpu was added.
            return SystemInstances.ObjectMgr.GetAllObjects(_devices.Project.Handle, "Cpu").Single();
        }

        [Fact]
        public void TheCpuEditorOpensOnTheControllerWithItsPages()
        {
            DeviceEditorView view = _devices.Open(AddCpu());
            Assert.IsType<CpuDeviceEditor>(view.DeviceEditor);
            // Only the first five pages are checked, in this order, because pages of other editors
            // follow them.
            Assert.Equal(new[] { typeof(CpuParametersPage), typeof(CpuSynchronismPage), typeof(CpuAlarmsPage), typeof(CpuEngineeringPage), typeof(CpuEventsGroupingPage) },
                view.Pages.Take(5).Select(page => page.GetType()));
        }

        [Fact]
        public void TheCpuEditorShowsTheInternalPointsPageOf067BesideItsOwn()
        {
            // This part's and 067's editor factories both give the controller their top score: the view shows the pages of both.
            DeviceEditorView view = _devices.Open(AddCpu());
            // Both editors are kept, this plug-in's first; the last page comes from the second.
            Assert.Equal(new[] { typeof(CpuDeviceEditor), typeof(InternalPoints.ModulePages.CpuDeviceEditor) }, view.DeviceEditors.Select(editor => editor.GetType()));
            Assert.IsType<InternalPoints.ModulePages.CpuInternalPointsPage>(view.Pages.Last());
        }

        [Fact]
        public void AnAddedCpuWritesTheAlarmProgramHeadedByTheOemComment()
        {
            AddCpu();
            // Adding the controller generated exactly one program named AlarmPrg.
            Guid alarmPrg = SystemInstances.ObjectMgr.GetAllObjects(_devices.Project.Handle, "AlarmPrg").Single();
            var pou = (PELTELOR.ElreVia.POUObject.IPOUObject)SystemInstances.ObjectMgr.GetObjectToRead(_devices.Project.Handle, alarmPrg).Object;
            // The declaration text starts with the comment from the customization file, then a
            // newline and the program header.
            Assert.StartsWith("(* Alarms of the CPU, generated from its alarm settings *)\nPROGRAM AlarmPrg", ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pou.Interface).TextDocument.Text);
        }

        [Fact]
        public void TheIec61850ServerEditorShowsItsAdvancedPageOnlyWhenTheOptionIsOn()
        {
            // The server is added with its three binding types; with the advanced option off, the
            // editor shows the mapping page alone.
            Guid server = _devices.Add(Guid.Empty, "Server", "160E 0001", null, "Pelrito.IEC61850_SERVER", typeof(Iec61850ServerBinding), typeof(Iec61850ServerMappingBinding), typeof(Iec61850ServerAdvancedSettingsBinding));
            DeviceEditorView view = _devices.Open(server);
            Assert.IsType<Iec61850ServerDeviceEditor>(view.DeviceEditor);
            Assert.IsType<Iec61850ServerMappingPage>(view.Pages.Single());
            // The added server asks for the IEC 61850 code at the next save of a project: withdrawn for the other tests.
            typeof(Hadron.Iec61850.GenerateCode).GetField("_requestGenerateCode", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(ComponentManager.Singleton.InstanceFactory.GetSystemInstance("Hadron.Iec61850.GenerateCode"), false);
        }

        [Fact]
        public void AUserObjectNamedLikeTheGeneratedIec61850TaskIsRenamedLikeAnyOther()
        {
            // Creates a program through the POU factory of the POU factory tests whose declaration
            // names it IEC61850TaskHelper, as a user's object would be named.
            IObject pou = ((IObjectFactory2)ComponentManager.Singleton.CreateInstance(Tests.P089.POUObjectFactoryTests.POUFactory)).Create(
                new[] { Guid.Empty.ToString(), Tests.P089.POUObjectFactoryTests.STFactory.ToString(), "", "PROGRAM IEC61850TaskHelper\n", "1" });
            Guid helper = SystemInstances.ObjectMgr.AddObject(_devices.Project.Handle, Guid.Empty, Guid.NewGuid(), pou, "IEC61850TaskHelper", -1);
            // The rename goes through, and the stub reports the new name, as for any other object.
            SystemInstances.ObjectMgr.RenameObject(_devices.Project.Handle, helper, "Iec61850Helper");
            Assert.Equal("Iec61850Helper", SystemInstances.ObjectMgr.GetMetaObjectStub(_devices.Project.Handle, helper).Name);
        }

        [Fact]
        public void TheOemCustomizationGivesTheInternalPointsEditorTheControllersMatch()
        {
            // 067's editor factory finds the controller through this part's customization.
            var factory = (IDeviceEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{871bd8cf-f837-4ff3-ba51-630f017205b5}"));
            // The editor factory of the internal points part must find a match other than -1 for
            // the added controller's device object.
            Assert.NotEqual(-1, factory.GetMatch(_devices.Open(AddCpu()).GetDeviceObject(false)));
        }

        [Fact]
        public void TheSystemInstancesAreCreatedAndTheIoModulesRegistered()
        {
            var factory = ComponentManager.Singleton.InstanceFactory;
            // Each of these five system instances is looked up by name and must exist.
            foreach (string name in new[] { "Hadron.StartUp", "Hadron.ProjectConstraintsVerifier", "Hadron.UpdateProgram", "Hadron.Iec61850.GenerateCode", "Hadron.Iec61850.SendConfigurationFile" })
                Assert.NotNull(factory.GetSystemInstance(name));
            Assert.True(ComponentManager.Singleton.GetSystemInstance<IIoModulesList>().Contains("074B HX6065"));
            // With a single controller and no redundancy set up, the project reads as simplex.
            Assert.Equal(RedundancyInfoEnum.Simplex, Evsatro.Devices.Configurations.Helpers.RedundancyHelper.GetRedundancyInfo(_devices.Project.Handle));
        }

        [Fact]
        public void WithoutALicenceKeyTheLicenceCheckRefusesTheCompileOfAProjectWithAProtocolDevice()
        {
            // No key is read: the licence is the host's only product, "Lite", which allows no DNP3 client.
            Guid plcLogic = SystemInstances.ObjectMgr.AddObject(_devices.Project.Handle, Guid.Empty, Guid.NewGuid(), Create("{40b404f9-e5dc-42c6-907f-c89f4a517386}"), "Plc Logic", -1);
            _devices.Project.ActiveApplication = SystemInstances.ObjectMgr.AddObject(_devices.Project.Handle, plcLogic, Guid.NewGuid(), Create("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"), "Application", -1);
            // The compile message category is fetched so its messages can be read and cleared
            // after the failing compile.
            var compile = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Messages.IMessageCategory>(CodeBase.Guids.ComponentGuids.CompileMessageCategoryGuid);
            Guid application = _devices.Project.ActiveApplication;
            // The first compile, with no protocol device yet, succeeds.
            Assert.True(((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(application));
            // The compile rewrote the controller's programs in the application.
            Assert.NotNull(CodeBase.Extensions.ObjectManagerExtension.GetFirstObject<PELTELOR.ElreVia.POUObject.IPOUObject>(SystemInstances.ObjectMgr, _devices.Project.Handle, "AlarmPrg"));

            _devices.Add(Guid.Empty, "Client", "1026 8002", null, "Pelrito.DNP3_CLIENT", typeof(Dnp3.Client.Bindings.Dnp3ClientBinding));
            // After a DNP3 client is added, the same compile fails and leaves the licence message
            // in the compile category.
            Assert.False(((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9)SystemInstances.LanguageModelMgr).Compile(application));
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(compile), message => message.Text == Hadron.Strings.ProjectConstraintsVerifier_Dnp3ClientNotAllowed);
            // The messages are cleared so later tests start with an empty compile category.
            SystemInstances.MessageStorage.ClearMessages(compile);
        }
    }
}
