/*
 * Opens the editor of a DNP3 server device and checks its single general page and that page's
 * control, then checks on the stored binding that only the IP connection mode yields a listen
 * port. A second server device is added beside the first, but only the first is opened and
 * checked.
 */
using System;
using System.Linq;
using CodeBase.DeviceBinding;
using Dnp3.Server.Bindings;
using Dnp3.Server.ModulePages;
using PELTELOR.ElreVia.DeviceEditor;
using Tests.P030;
using Xunit;

namespace Tests.P031
{
    /// <summary>The DNP3 server's general page and bindings on a server device of a project.</summary>
    [Collection("Projects of the engine")]
    public class Dnp3ServerTests : IDisposable
    {
        readonly Devices _devices = new Devices();

        public void Dispose()
        {
            _devices.Dispose();
        }

        [Fact]
        public void TheServerEditorOpensOnAServerDeviceWithItsGeneralPageAndOnlyTheIPModeListensOnThePort()
        {
            Guid server = _devices.Add(Guid.Empty, "Server", "1026 8001", null, "Pelrito.DNP3_SERVER", typeof(Dnp3ServerBinding));
            _devices.Add(Guid.Empty, "Server2", "1026 8001", null, "Pelrito.DNP3_SERVER", typeof(Dnp3ServerBinding));
            DeviceEditorView view = _devices.Open(server);
            Assert.IsType<DnpServerDeviceEditor>(view.DeviceEditor);
            var page = Assert.IsType<DnpServerGeneralParametersPage>(view.Pages.Single());
            Assert.IsType<DnpServerGeneralParametersControl>(page.Control);

            // The adapter loads the bindings of this type stored for the server device in the
            // project, and Single fails unless exactly one comes back.
            var adapter = new DeviceAdapter(typeof(Dnp3ServerBinding));
            var binding = (Dnp3ServerBinding)adapter.LoadDevices(_devices.Project.Handle, server).Single();
            // With TcpPort 20000 in IP mode, GetListenPorts yields one entry with port 20000;
            // switching to Port mode with the same TcpPort yields none, so the port value alone
            // opens no listener.
            binding.TcpPort = 20000;
            binding.ConnectionMode = Dnp3ConnectionMode.IP;
            Assert.Equal(new[] { 20000 }, binding.GetListenPorts().Select(listen => listen.Port));
            binding.ConnectionMode = Dnp3ConnectionMode.Port;
            Assert.Empty(binding.GetListenPorts());
        }
    }
}
