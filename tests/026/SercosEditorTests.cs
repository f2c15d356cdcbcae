/*
 * Tests the Sercos III master and slave editors, the configuration helper, the IDN dialog, the
 * vendor adaption and the XML export on a project holding a master with one slave converted from
 * SDDML. The constructor converts the coupler's SDDML file and saves the one description it gives
 * as Slave.devdesc.xml. This comes before the project is created, because the conversion is what
 * initializes the engine in this class. The constructor then sets the frame and adds the master at
 * the top with the slave below it. Tests read the saved description again, as it is or rewritten,
 * to import it into the device repository or add other devices. Dispose undoes the setup in
 * reverse order and clears the Sercos III messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Host;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSercos3;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Tests.P026
{
    /// <summary>The Sercos III editors on a slave converted from its SDDML description.</summary>
    [Collection("Projects of the engine")]
    public class SercosEditorTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, so the descriptions written into it don't
        /// collide between tests.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "026-" + Guid.NewGuid().ToString("N"));
        readonly IProject _project;
        readonly Frame _frame = new Frame();
        /// <summary>
        /// The object GUIDs of the master and of the slave added below it; Address reads their
        /// parameters through these.
        /// </summary>
        readonly Guid _master, _slave;

        public SercosEditorTests()
        {
            Directory.CreateDirectory(_folder);
            string stDescription = Path.Combine(_folder, "Slave.devdesc.xml");
            // Single asserts that the SDDML file gives exactly one device description.
            SercosConverterTests.Convert(Path.Combine(SercosConverterTests.DataFolder, "IOCoupler.xml")).Single().Save(stDescription);
            _project = SystemInstances.Engine.Projects.CreateProject(_folder, "Test.project", new Guid[0]);
            SystemInstances.Engine.Frame = _frame;
            // Guid.Empty as the parent puts the master at the top of the project.
            _master = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), GenericDeviceObject.FromDescription(Path.Combine(SercosConverterTests.DataFolder, "Master.devdesc.xml")), "Master", -1);
            // Added below the master; this first slave ends up on address 1.
            _slave = SystemInstances.ObjectMgr.AddObject(_project.Handle, _master, Guid.NewGuid(), GenericDeviceObject.FromDescription(stDescription), "Slave", -1);
        }

        public void Dispose()
        {
            SystemInstances.Engine.Frame = null;
            _frame.Dispose();
            _project.Close();
            Directory.Delete(_folder, true);
            // The message storage outlives the project, so warnings reported in one test would
            // otherwise still be there for the next test's checks.
            SystemInstances.MessageStorage.ClearMessages(Sercos3MessageCategory.Instance);
        }

        /// <summary>
        /// Opens the device's editor in the frame, lets the frame process its pending messages, and
        /// asserts that the view is a device editor.
        /// </summary>
        DeviceEditorView Open(Guid device)
        {
            IEditorView view = _frame.OpenEditorView(SystemInstances.ObjectMgr.GetMetaObjectStub(_project.Handle, device), Guid.Empty, null);
            Application.DoEvents();
            return Assert.IsType<DeviceEditorView>(view);
        }

        [Fact]
        public void TheMasterAndSlaveEditorsOpenOnTheirDevicesInTheFrame()
        {
            // The frame is shown before any editor is opened into it.
            _frame.Show();
            DeviceEditorView master = Open(_master);
            // The master has exactly one connector editor and one page.
            Assert.IsType<Sercos3MasterEditorBase>(master.ConnectorEditors.Single());
            Assert.IsType<SercosMasterPage>(master.Pages.Single());
            DeviceEditorView slave = Open(_slave);
            Assert.IsType<Sercos3SlaveEditorBase>(slave.ConnectorEditors.Single());
            // The slave has two pages, in this order.
            Assert.Equal(new[] { typeof(SercosSlavePage), typeof(SercosSlaveInitPage) }, slave.Pages.Select(p => p.GetType()).ToArray());
        }

        /// <summary>
        /// FindBatchCommand picks the command from the leading words and returns the remaining
        /// words as its arguments, which ExecuteBatch then runs.
        /// </summary>
        static void Run(params string[] words)
        {
            string[] arguments;
            ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        /// <summary>
        /// Reads a parameter's value from the one connector whose host parameter set contains it;
        /// Single throws if none or several do.
        /// </summary>
        string Address(Guid slave, int nParameterId)
        {
            var device = (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, slave).Object;
            return device.Connectors.Cast<IConnector>().Single(c => c.HostParameterSet.Contains(nParameterId)).HostParameterSet.GetParameter(nParameterId).Value;
        }

        [Fact]
        public void EachAddedSlaveGetsAFreeAddressAndADoubleAddressIsReported()
        {
            // The notification service is resolved by its interface.
            Assert.IsType<Sercos3Notification>(PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<ISercos3Notification>());
            // The next slaves are added as a user adds them, from the slave's description in the device repository.
            PELTELOR.ElreVia.Core.Device.IDeviceIdentification id = Tests.P028.Repository.Instance.ImportDevice(Path.Combine(_folder, "Slave.devdesc.xml"), null);
            // The slaves are added by the "object add" command, with the master's name and the
            // identification the repository returned.
            try
            {
                foreach (string stName in new[] { "Slave2", "Slave3" })
                    Run("object", "add", "Device", "Master", stName, id.Type.ToString(), id.Id, id.Version);
            }
            finally
            {
                // The device is removed from the repository in finally, even if adding a slave
                // fails.
                Tests.P028.Repository.Instance.RemoveDevice(id, null);
            }
            // GetAllObjects filtered by name must find exactly one object for each name.
            Guid second = SystemInstances.ObjectMgr.GetAllObjects(_project.Handle, "Slave2").Single(), third = SystemInstances.ObjectMgr.GetAllObjects(_project.Handle, "Slave3").Single();
            // The slaves, in the order added, hold 1, 2 and 3: each new slave gets the next
            // address, and none is a duplicate.
            Assert.Equal(new[] { "1", "2", "3" }, new[] { _slave, second, third }.Select(g => Address(g, Sercos3Constants.SERCOS_SLAVESERCOSADDRESS)));
            // No duplicates yet, so no warnings.
            Assert.Empty(SystemInstances.MessageStorage.GetMessages(Sercos3MessageCategory.Instance, PELTELOR.ElreVia.Core.Messages.Severity.Warning));

            // The user sets the third slave on the second one's address: both are reported.
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, third);
            ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().Single(c => c.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
                .HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS).Value = "2";
            // Storing the modified slave is the step that checks the addresses again.
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            // The warning ends with the names of both slaves on address 2, Slave2 and Slave3.
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(Sercos3MessageCategory.Instance, PELTELOR.ElreVia.Core.Messages.Severity.Warning),
                m => m.Text.EndsWith("Slave2, Slave3"));
        }

        [Fact]
        public void ASlaveAddedWithAnotherStartAddressGetsAFreeOneNotTheFirstSlaves()
        {
            // A description whose slave starts at address 3, while the first slave holds 1.
            var doc = new System.Xml.XmlDocument();
            doc.Load(Path.Combine(_folder, "Slave.devdesc.xml"));
            // Matching by local-name ignores the description's namespace; this sets the address
            // parameter's Default to 3.
            doc.SelectSingleNode("//*[local-name()='Parameter'][@ParameterId='" + Sercos3Constants.SERCOS_SLAVESERCOSADDRESS + "']/*[local-name()='Default']").InnerText = "3";
            doc.Save(Path.Combine(_folder, "Slave3.devdesc.xml"));
            // Added as Slave2, directly and not through the repository.
            Guid second = SystemInstances.ObjectMgr.AddObject(_project.Handle, _master, Guid.NewGuid(), GenericDeviceObject.FromDescription(Path.Combine(_folder, "Slave3.devdesc.xml")), "Slave2", -1);
            // The new slave gets 2, not the 3 of its description, and the first slave keeps 1.
            Assert.Equal(new[] { "1", "2" }, new[] { _slave, second }.Select(g => Address(g, Sercos3Constants.SERCOS_SLAVESERCOSADDRESS)));
        }

        [Fact]
        public void AnUpdateOfTheSlaveKeepsItsAddressesAndRecountsItsStartupParameters()
        {
            // The slave's description in the device repository, which the update reads.
            PELTELOR.ElreVia.Core.Device.IDeviceIdentification id = Tests.P028.Repository.Instance.ImportDevice(Path.Combine(_folder, "Slave.devdesc.xml"), null);
            try
            {
                // The object is fetched for modification, so the change is written back by
                // SetObject below.
                IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _slave);
                // The slave connector is picked by its module type, as the description also
                // carries a module connector.
                IConnector connector = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE);
                // Address 5 differs from the description's default, so keeping it shows the update
                // didn't read it from the description.
                connector.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS).Value = "5";
                connector.HostParameterSet.GetParameter(Sercos3Constants.NUMBERPARAMSPHASE2).Value = "7";
                SystemInstances.ObjectMgr.SetObject(meta, true, null);

                // "device replace" takes the project handle, the identification in the repository
                // and the slave's path below the master.
                Run("device", "replace", _project.Handle.ToString(), id.Type.ToString(), id.Id, id.Version, "Master/Slave");

                // The read-only address is kept, not taken from the description; the count of the phase 2 parameters is set again from those that follow it.
                Assert.Equal("5", Address(_slave, Sercos3Constants.SERCOS_SLAVESERCOSADDRESS));
                // The 7 set above comes back as 0, because no phase 2 parameters follow the
                // counter on this slave.
                Assert.Equal("0", Address(_slave, Sercos3Constants.NUMBERPARAMSPHASE2));
            }
            finally
            {
                Tests.P028.Repository.Instance.RemoveDevice(id, null);
            }
        }

        [Fact]
        public void AModulesStartupParameterGetsTheModulesInstanceWhenItsStoredOneIsUnchanged()
        {
            // The module of the slave's description, added on its own at the top of the project: with
            // no device above it, it takes a structure instance, instance 0.
            var doc = new System.Xml.XmlDocument();
            // Builds a module-only description by removing the device's own connectors and moving
            // the module's connectors up to the device.
            doc.Load(Path.Combine(_folder, "Slave.devdesc.xml"));
            System.Xml.XmlNode device = doc.SelectSingleNode("//*[local-name()='Device']");
            foreach (System.Xml.XmlNode node in device.SelectNodes("*[local-name()='Connector']"))
                device.RemoveChild(node);
            foreach (System.Xml.XmlNode node in doc.SelectNodes("//*[local-name()='Modules']/*[local-name()='Module']/*[local-name()='Connector']"))
                device.AppendChild(node);
            doc.Save(Path.Combine(_folder, "Module.devdesc.xml"));
            // Added at the top with no parent, so it has no slave above it.
            Guid module = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), GenericDeviceObject.FromDescription(Path.Combine(_folder, "Module.devdesc.xml")), "Module", -1);
            IConnector connector = ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, module).Object).Connectors.Cast<IConnector>().Single();

            // Its function group's IDN 1500 carries no instance, so there is nothing to change.
            var helper = new Sercos3ConfigHelper(connector);
            // CheckInstance reports that there is nothing to change.
            Assert.False(helper.CheckInstance());
            // Stores one startup parameter: a write of IDN 100, a 4-byte DWORD.
            helper.SaveParametersPhase2(connector, new System.Collections.ArrayList { new IDNITEM { stName = "Parameter", stDataType = "DWORD", ulSize = 4, command = IDNCOMMAND.Write, EIDN = new EIDN { uiIDN = 100 } } });
            // Instance 0 is stored as structure instance 1.
            string stIDN = connector.HostParameterSet.GetParameter(Sercos3Constants.NUMBERPARAMSPHASE2 + 1).SubElements[Sercos3Constants.SERCOSPARAMETER_IDN].Value;
            // The IDN sub-element holds an IEC hex literal; with the "16#" removed, it is parsed
            // as base 16 into Bin, and its structure instance field is read.
            Assert.Equal(1u, new EIDN { Bin = System.Convert.ToUInt32(stIDN.Replace("16#", ""), 16) }.uiSI);
        }

        [Fact]
        public void SixteenMonitoredInputBitsGetTheTwoMonitoringChannelsTheyAreCountedFor()
        {
            // The slave connector, modified in place without being stored: the checks read the
            // same connector object.
            IConnector connector = ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _slave).Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE);
            var group = new FunctionGroupItem { stName = "Inputs" };
            // Sixteen channels of 1 bit, with monitoring enabled, make 16 input bits.
            group.PDIn.uiChannelNbr = 16;
            group.PDIn.uiChannelWidth = 1;
            group.IoMonitoring.bEnabled = true;
            new Sercos3ConfigHelper(connector).CreateIOMapping(connector, new System.Collections.ArrayList { group }, ChannelType.Input);
            // One WORD of inputs and a monitoring byte per 8 bits; the group keeps its 16 bits.
            Assert.Equal("3", connector.HostParameterSet.GetParameter(Sercos3Constants.INPUTSTARTADDRESS).Value);
            // The count parameter is followed by one entry per channel: 16 bits give one WORD
            // channel and 16 / 8 = 2 monitoring bytes, 3 channels in all, the last at the start id
            // plus 3.
            Assert.True(connector.HostParameterSet.Contains(Sercos3Constants.INPUTSTARTADDRESS + 3));
            // Making the mapping doesn't change the group's own channel count.
            Assert.Equal(16, group.PDIn.uiChannelNbr);
        }

        [Fact]
        public void FourInputBytesAreCountedAsTheFourChannelsMadeAndFewerLaterDropTheSurplus()
        {
            IConnector connector = ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToModify(_project.Handle, _slave).Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE);
            var group = new FunctionGroupItem { stName = "Inputs" };
            group.PDIn.uiChannelNbr = 4;
            // Four channels, each 8 bits wide.
            group.PDIn.uiChannelWidth = 8;
            var helper = new Sercos3ConfigHelper(connector);
            helper.CreateIOMapping(connector, new System.Collections.ArrayList { group }, ChannelType.Input);
            // Four byte channels give a count of 4 and entries up to the start id plus 4.
            Assert.Equal("4", connector.HostParameterSet.GetParameter(Sercos3Constants.INPUTSTARTADDRESS).Value);
            Assert.True(connector.HostParameterSet.Contains(Sercos3Constants.INPUTSTARTADDRESS + 4));
            // Two bytes later: the third and fourth channel go.
            group.PDIn.uiChannelNbr = 2;
            // The same helper maps again with two channels.
            helper.CreateIOMapping(connector, new System.Collections.ArrayList { group }, ChannelType.Input);
            // The count drops to 2, and the entries beyond it are removed, as the missing start id
            // plus 3 shows.
            Assert.Equal("2", connector.HostParameterSet.GetParameter(Sercos3Constants.INPUTSTARTADDRESS).Value);
            Assert.False(connector.HostParameterSet.Contains(Sercos3Constants.INPUTSTARTADDRESS + 3));
        }

        [Fact]
        public void TheIDNDialogListsADrivesAvailableParametersAndGivesTheChosenOnesIDNAndWidth()
        {
            // The coupler as a drive: its drive module's connector, made a device on its own, offers the drive's mappable IDNs.
            var doc = new System.Xml.XmlDocument();
            doc.Load(Path.Combine(SercosConverterTests.DataFolder, "IOCoupler.xml"));
            // Switching the profile to FSP_DRIVE makes the converter describe the coupler as a
            // drive.
            doc.SelectSingleNode("//FSP/@ProfileName").Value = "FSP_DRIVE";
            doc.Save(Path.Combine(_folder, "Drive.xml"));
            doc = SercosConverterTests.Convert(Path.Combine(_folder, "Drive.xml")).Single();
            System.Xml.XmlNode device = doc.SelectSingleNode("//*[local-name()='Device']");
            foreach (System.Xml.XmlNode node in device.SelectNodes("*[local-name()='Connector']"))
                device.RemoveChild(node);
            // Only the connector of the module named Drive is kept, as the device's single
            // connector.
            device.AppendChild(doc.SelectSingleNode("//*[local-name()='Module'][*[local-name()='DeviceInfo']/*[local-name()='Name']='Drive']/*[local-name()='Connector']"));
            doc.Save(Path.Combine(_folder, "Drive.devdesc.xml"));
            // Added at the top of the project, on its own.
            Guid drive = SystemInstances.ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), GenericDeviceObject.FromDescription(Path.Combine(_folder, "Drive.devdesc.xml")), "Drive", -1);
            var dlg = new DriveIDNSelect();
            // The dialog reads the drive's IDNs from its single connector.
            dlg.LoadObjectDirectory(((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, drive).Object).Connectors.Cast<IConnector>().Single(), true, 0);
            // The user picks "Actual Position encoder 1", the DWORD input IDN 51.
            dlg.SetFormData(new FunctionGroupItem { EIDN = new EIDN { uiIDN = 51 } }, false);
            var chosen = new FunctionGroupItem();
            // GetFormData writes the chosen IDN and its width into the item passed in.
            dlg.GetFormData(chosen);
            Assert.Equal(51u, chosen.EIDN.uiIDN);
            // A DWORD is 32 bits, so the channel width comes back as 32.
            Assert.Equal(32, chosen.PDIn.uiChannelWidth);
        }

        [Fact]
        public void TheVendorAdaptionAnswersOnlyForItsOwnApplication()
        {
            // The adaption is created by its class GUID and cast to the customization provider
            // interface.
            var adaption = (PELTELOR.ElreVia.Core.IOEMCustomizationProvider)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(new Guid("{B8D8B68A-5B96-40e9-9D6E-488E05EC89D7}"));
            Assert.IsType<PELVITIXAdaption>(adaption);
            // This application is not the vendor's: the adaption claims no key, the defaults hold.
            Assert.False(adaption.HasValue("SERCOSIII", "HideSlaveParamPage"));
            // The slave parameter page stays visible by default.
            Assert.False(SercosIIIAdaption.HideSlaveParamPage);
            // GetValue still answers the known keys of the SERCOSIII section, although HasValue is
            // false for the page key.
            Assert.Equal(1, adaption.GetValue("SERCOSIII", "ParamDialogSwitch"));
            // The editor pages list includes the module init page.
            Assert.Contains(Sercos3Constants.SERCOSIIIMODULEINITPAGE, (System.Collections.Generic.List<string>)adaption.GetValue("SERCOSIII", "GetEditorPages"));
            // An unknown key and an unknown section both give null.
            Assert.Null(adaption.GetValue("SERCOSIII", "Unknown"));
            Assert.Null(adaption.GetValue("OTHER", "ParamDialogSwitch"));
        }

        [Fact]
        public void ExportXmlWritesTheConfigurationOfTheMasterAndItsSlave()
        {
            string stFile = Path.Combine(_folder, "Config.xml");
            string[] arguments;
            // The words name the command; what follows is the target file, a flag, the project
            // handle and the master's GUID.
            IStandardCommand command = ((CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(
                new[] { "export", "xml", stFile, "false", _project.Handle.ToString(), _master.ToString() }, out arguments);
            // The command found must be the Sercos III XML export.
            Assert.IsType<ExportXML>(command);
            command.ExecuteBatch(arguments);
            var doc = new System.Xml.XmlDocument();
            doc.Load(stFile);
            // The master's settings come from its parameters, one slave with its communication profile.
            Assert.Equal("127.0.0.1", doc.SelectSingleNode("/SIIIcfg/master/config/ipConfig/ipAddress").InnerText);
            // The cycle time is read from the master's parameters, as the IP address above is.
            Assert.Equal("1000", doc.SelectSingleNode("/SIIIcfg/master/mandatoryRingParameters/commCycleTime").InnerText);
            Assert.Equal("1", doc.SelectSingleNode("/SIIIcfg/master/slave/cp2/mandatoryParameters/SCPclassification/ProfileID").InnerText);
            // The project holds one slave, so exactly one slave element is written below the
            // master.
            Assert.Equal(1, doc.SelectNodes("/SIIIcfg/master/slave").Count);
        }
    }
}
