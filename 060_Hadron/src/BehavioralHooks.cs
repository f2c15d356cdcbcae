/*
 * Registers device binding types with the data location update system instance. The constructor
 * subscribes to the component manager's all-system-instances-created event. Only when that event
 * fires is the IDataLocationUpdate instance fetched and given five fixed binding types plus the
 * binding types scanned from this assembly.
 */
namespace Hadron
{
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Components;
    using CodeBase.DeviceBinding;
    using Hadron.Bindings;
    using Hadron.Bindings.DevicesBase;
    using Protocols.DataLocation;
    using System;
    using System.Linq;

    /// <summary>
    /// Implements the behavioral hooks. 
    /// </summary>
    [TypeGuid("{4F9C2E3E-D81C-46CA-A9DB-6833B3F486AE}")]
    [SystemInterface("Hadron.BehavioralHooks")]
    public class BehavioralHooks
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BehavioralHooks"/> class.
        /// </summary>
        public BehavioralHooks()
        {
            // The registration waits for this event because the data location update instance is
            // taken from the instance factory, which is asked only once every system instance has
            // been created.
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        /// <summary>
        /// Adds the types to DataLocationUpdate.
        /// </summary>
        private void AddTypesToDataLocationUpdate()
        {
            IDataLocationUpdate dataLocationUpdate = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDataLocationUpdate>();
            dataLocationUpdate.AddDeviceBindingType(typeof(CpuEventsRoutingBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(CpuEventsGroupingBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(CpuEventsGroupingAlarmBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(Iec61850ServerMappingBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(Iec61850ServerBindingExportable));
            // Adds each type that DeviceBindingScan finds in this assembly and that is assignable
            // to Hadron's DeviceDataBinding; IsAssignableFrom is also true for DeviceDataBinding
            // itself, so the base type is added too if the scan returns it.
            foreach (Type type in DeviceBindingScan.GetTypesFromAssembly(GetType().Assembly).Where(type => typeof(Hadron.Bindings.DevicesBase.DeviceDataBinding).IsAssignableFrom(type)))
            {
                dataLocationUpdate.AddDeviceBindingType(type);
            }
        }

        /// <summary>
        /// Called when all system instances created.
        /// </summary>
        /// <param name="sender">The caller.</param>
        /// <param name="e">The e.</param>
        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            AddTypesToDataLocationUpdate();
        }
    }
}
