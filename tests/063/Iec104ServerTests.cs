/*
 * Adds an IEC 104 server device with three parameters and checks its editor and binding. The
 * editor must open with one general page. The binding is built from the project's device by
 * DeviceAdapter, reads parameter 0 as the TCP port 2404, and writes a changed port back.
 */
using System;
using System.Linq;
using CodeBase.DeviceBinding;
using Iec104.Server.Bindings;
using Iec104.Server.ModulePages;
using PELTELOR.ElreVia.DeviceEditor;
using Tests.P030;
using Xunit;

namespace Tests.P063
{
    /// <summary>The IEC 104 server's editor and bindings on a server device of a project.</summary>
    [Collection("Projects of the engine")]
    public class Iec104ServerTests : IDisposable
    {
        readonly Devices _devices = new Devices();

        public void Dispose()
        {
            _devices.Dispose();
        }

        Guid AddServer()
        {
            return _devices.Add(Guid.Empty, "Server", "160E 1041", null, "Pelrito.IEC104_SERVER",
                Devices.Parameter(0, "std:UINT", "2404"), Devices.Parameter(1, "std:USINT", "2"), Devices.Parameter(2147483670L, "std:STRING", ""));
        }

        [Fact]
        public void TheServerEditorOpensOnAServerDeviceWithItsGeneralPage()
        {
            DeviceEditorView view = _devices.Open(AddServer());
            Assert.IsType<Iec104ServerDeviceEditor>(view.DeviceEditor);
            Assert.IsType<Iec104ServerGeneralParametersPage>(view.Pages.Single());
        }

        [Fact]
        public void TheServerBindingReadsAndSavesThePortAndMode()
        {
            Guid server = AddServer();
            var adapter = new DeviceAdapter(typeof(Iec104ServerBinding));
            // Single requires the project to hold exactly one device that this binding loads.
            var binding = (Iec104ServerBinding)adapter.LoadDevices(_devices.Project.Handle).Single();
            Assert.Equal(2404, binding.TcpPort);
            Assert.Equal(Iec104ConnectionMode.Port, binding.ConnectionMode);

            binding.TcpPort = 2405;
            adapter.SaveDevice(binding, SaveMode.ForceOwnSave);
            // Loading again, this time by the server's guid, shows the saved port.
            Assert.Equal(2405, ((Iec104ServerBinding)adapter.LoadDevices(_devices.Project.Handle, server).Single()).TcpPort);
        }
    }
}
