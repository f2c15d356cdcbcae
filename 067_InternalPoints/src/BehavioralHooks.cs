/*
 * Registers the CPU internal points binding type with two system services once all system
 * instances exist: the data location update service takes it as a device binding type, and the
 * exportable device binding store adds it to the types it exports.
 */
using PELTELOR.ElreVia.Core.Components;
using ImportExport;
using Protocols.DataLocation;
using InternalPoints.Bindings;

namespace InternalPoints
{
    [TypeGuid("{eedbd136-c167-4029-885e-a88b7ec41c19}")]
    [SystemInterface("InternalPoints.BehavioralHooks")]
    public class BehavioralHooks : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            IDataLocationUpdate dlu = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDataLocationUpdate>();

            // Binds a device binding
            dlu.AddDeviceBindingType(typeof(CpuInternalPointsBinding));

            // Both services are fetched from the instance factory, which is why registration
            // happens in this callback rather than earlier.
            IStoreExportableDeviceBinding inst = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>();
            inst.Add(typeof(CpuInternalPointsBinding));
        }
    }
}
