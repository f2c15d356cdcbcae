/*
 * Checks that a DNP3 client, an outstation below it and a terminal below it each open in their own
 * device editor with the expected pages. A fresh Devices instance per test adds the devices,
 * returning their guids, and opens editors on them; Dispose releases it after each test. The
 * shared collection keeps these tests from running in parallel with the other tests that use the
 * engine's projects.
 */
using System;
using System.Linq;
using Dnp3.Client.Bindings;
using Dnp3.Client.ModulePages;
using PELTELOR.ElreVia.DeviceEditor;
using Xunit;

namespace Tests.P030
{
    /// <summary>The DNP3 client's editors on a client, an outstation and a terminal of a project.</summary>
    [Collection("Projects of the engine")]
    public class Dnp3ClientTests : IDisposable
    {
        readonly Devices _devices = new Devices();

        public void Dispose()
        {
            _devices.Dispose();
        }

        [Fact]
        public void TheClientOutstationAndTerminalEditorsOpenOnTheirDevices()
        {
            // The client is added at the top level (Guid.Empty parent), and its guid becomes the
            // parent of the outstation and the terminal below.
            Guid client = _devices.Add(Guid.Empty, "Client", "1026 8002", null, "Pelrito.DNP3_CLIENT", typeof(Dnp3ClientBinding));
            DeviceEditorView view = _devices.Open(client);
            Assert.IsType<DnpClientDeviceEditor>(view.DeviceEditor);
            Assert.IsType<DnpClientGeneralParametersPage>(view.Pages.Single());

            // The outstation carries three binding types, and Assert.Equal compares the sequence
            // in order, so its four pages must appear exactly in this order.
            view = _devices.Open(_devices.Add(client, "Outstation", "1026 8002", "0", "Pelrito.DNP3_CLIENT", typeof(OutstationBinding), typeof(OutstationMappingBinding), typeof(OutstationCustomRequestBinding)));
            Assert.IsType<OutstationDeviceEditor>(view.DeviceEditor);
            Assert.Equal(new[] { typeof(OutstationApplicationLayerPage), typeof(OutstationDataLinkLayerPage), typeof(OutstationMappingPage), typeof(OutstationCustomRequestPage) },
                view.Pages.Select(page => page.GetType()));

            view = _devices.Open(_devices.Add(client, "Terminal", "1026 8002", "1", "Pelrito.DNP3_TERMINAL", typeof(TerminalBinding)));
            Assert.IsType<TerminalDeviceEditor>(view.DeviceEditor);
            Assert.IsType<TerminalGeneralParametersPage>(view.Pages.Single());
        }
    }
}
