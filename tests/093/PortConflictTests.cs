/*
 * Checks that compiling an application reports a conflict only when two DNP3 servers listen on the
 * same port of one Ethernet connector. The constructor imports two descriptions into the shared
 * repository: a controller with two explicit Ethernet connectors, and a server. Dispose removes
 * them again. Each test adds devices with the batch commands a user would type, compiles, and
 * searches the compile messages for the conflict text. The collection attribute stops these tests
 * from running in parallel with the other classes that share the engine's projects.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using Tests.P030;
using Xunit;

namespace Tests.P093
{
    /// <summary>The port conflict check of a compile, on devices added as a user adds them.</summary>
    [Collection("Projects of the engine")]
    public class PortConflictTests : IDisposable
    {
        readonly Devices _devices = new Devices();
        readonly IDeviceIdentification[] _installed;

        public PortConflictTests()
        {
            // A controller with two explicit Ethernet connectors, and a DNP3 server that listens on its port.
            string stController = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".devdesc.xml");
            // The description file only has to exist during the import below; it is deleted right
            // after it.
            File.WriteAllText(stController, "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>093 C</Id><Version>1.0.0.0</Version></DeviceIdentification>" +
                "<DeviceInfo><Name name='local:Name'>C</Name></DeviceInfo>" +
                "<Connector connectorId='1' moduleType='9' interface='Pelrito.ETH' role='parent' explicit='true'><InterfaceName name='local:N1'>NET 1</InterfaceName></Connector>" +
                "<Connector connectorId='2' moduleType='9' interface='Pelrito.ETH' role='parent' explicit='true'><InterfaceName name='local:N2'>NET 2</InterfaceName></Connector>" +
                "</Device></DeviceDescription>");
            // Both descriptions are imported in this order, so _installed holds the controller's
            // identification first and the server's second.
            _installed = new[] { stController, _devices.Describe("Server", "1026 8001", "Pelrito.DNP3_SERVER", typeof(Dnp3.Server.Bindings.Dnp3ServerBinding)) }
                .Select(stFile => Tests.P028.Repository.Instance.ImportDevice(stFile, null)).ToArray();
            File.Delete(stController);
        }

        public void Dispose()
        {
            // Removes every imported device before disposing the helper, so later tests find the
            // repository as it was.
            foreach (IDeviceIdentification identification in _installed)
                Tests.P028.Repository.Instance.RemoveDevice(identification, null);
            _devices.Dispose();
        }

        /// <summary>
        /// FindBatchCommand matches the leading words to a command and hands back the remaining
        /// words as its arguments, which ExecuteBatch then runs.
        /// </summary>
        static void Run(params string[] words)
        {
            string[] arguments;
            ((PELTELOR.ElreVia.Core.Host.CommandManager)SystemInstances.Engine.CommandManager).FindBatchCommand(words, out arguments).ExecuteBatch(arguments);
        }

        [Fact]
        public void TwoServersListeningOnTheSamePortOfOneEthernetConnectorAreReported()
        {
            // Words after the object kind: parent path (empty for the top of the project), object
            // name, device type, id and version.
            Run("object", "add", "Device", "", "Ctrl", "4096", "093 C", "1.0.0.0");
            Run("object", "add", "Application object name", "Ctrl/Plc Logic", "App");
            Run("object", "add", "Device", "Ctrl/NET 1", "Server1", "4096", "1026 8001", "1.0.0.0");
            Run("object", "add", "Device", "Ctrl/NET 2", "Server2", "4096", "1026 8001", "1.0.0.0");
            Guid application = SystemInstances.ObjectMgr.GetAllObjects(_devices.Project.Handle, "App").Single();
            var compile = ComponentManager.Singleton.CreateInstance<IMessageCategory>(CodeBase.Guids.ComponentGuids.CompileMessageCategoryGuid);
            var languageModel = (PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9)SystemInstances.LanguageModelMgr;
            // The same port on other connectors is no conflict.
            languageModel.Compile(application);
            // Server1 on NET 1 and Server2 on NET 2 share a port but not a connector, so no
            // message may end with the conflict text.
            Assert.DoesNotContain(SystemInstances.MessageStorage.GetMessages(compile), message => message.Text.EndsWith("TCP, 0, Server1"));

            Run("object", "add", "Device", "Ctrl/NET 1", "Server3", "4096", "1026 8001", "1.0.0.0");
            languageModel.Compile(application);
            // Server3 now shares NET 1 with Server1, so exactly one message naming Server1 must
            // appear.
            Assert.Single(SystemInstances.MessageStorage.GetMessages(compile), message => message.Text.EndsWith("TCP, 0, Server1"));
        }
    }
}
