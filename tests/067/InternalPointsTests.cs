using System;
using ImportExport;
using InternalPoints.Bindings;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using Tests.P030;
using Xunit;

namespace Tests.P067
{
    /// <summary>The internal points' system instances and editor factory as the host creates them.</summary>
    [Collection("Projects of the engine")]
    public class InternalPointsTests : IDisposable
    {
        readonly Devices _devices = new Devices();

        public void Dispose()
        {
            _devices.Dispose();
        }

        [Fact]
        public void TheBindingIsExportableAndTheEditorWaitsForTheControllersDeviceMatch()
        {
            Assert.Contains(typeof(CpuInternalPointsBinding), ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>().GetTypes());
            // The match of the controller's device comes from the OEM customization (060's, not in the build).
            var factory = (IDeviceEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{871bd8cf-f837-4ff3-ba51-630f017205b5}"));
            Guid cpu = _devices.Add(Guid.Empty, "Cpu", "0000 0001", null, "Common.PCI", new Type[0]);
            Assert.Equal(-1, factory.GetMatch(_devices.Open(cpu).GetDeviceObject(false)));
        }
    }
}
