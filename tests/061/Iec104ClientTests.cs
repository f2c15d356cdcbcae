/*
 * Adds an IEC 104 client device at the root with a controlled station beneath it. It checks that
 * the station opens in its own editor with a single data link layer page, and that the client
 * itself opens with no device editor.
 */
using System;
using System.Linq;
using Iec104.Client.Bindings;
using Iec104.Client.ModulePages;
using PELTELOR.ElreVia.DeviceEditor;
using Tests.P030;
using Xunit;

namespace Tests.P061
{
    /// <summary>The IEC 104 client's editor on a controlled station of a project.</summary>
    [Collection("Projects of the engine")]
    public class Iec104ClientTests : IDisposable
    {
        readonly Devices _devices = new Devices();

        public void Dispose()
        {
            _devices.Dispose();
        }

        [Fact]
        public void TheControlledStationEditorOpensOnAControlledStation()
        {
            Guid client = _devices.Add(Guid.Empty, "Client", "160E 1042", null, "Pelrito.IEC104_CLIENT", typeof(Iec104ClientBinding));
            // The station is added under the client's guid with the same description but its own
            // station bindings.
            DeviceEditorView view = _devices.Open(_devices.Add(client, "Station", "160E 1042", "0", "Pelrito.IEC104_CLIENT", typeof(ControlledStationBinding), typeof(ControlledStationSettingsBinding)));
            Assert.IsType<ControlledStationDeviceEditor>(view.DeviceEditor);
            Assert.IsType<ControlledStationDataLinkLayerPage>(view.Pages.Single());
            Assert.Null(_devices.Open(client).DeviceEditor);
        }
    }
}
