/*
 * Registers three device binding types with the shared data-location update service once every
 * system instance exists. The constructor only subscribes to the creation-complete event, and the
 * handler does the registration, so the service lookup waits until instance creation has finished.
 */
using System;
using Protocols.DataLocation;
using PELTELOR.ElreVia.Core.Components;

namespace Dnp3.Client
{
    [SystemInterface("Dnp3.Client.BehavioralHooks")]
    [TypeGuid("{026847B2-661D-4B81-B11A-C507F2DE15A1}")]
    public class BehavioralHooks
    {
        public BehavioralHooks()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        // This should be added after all 'AllSystemInstancesCreated'.
        static void AddTypesToDataLocationUpdate()
        {
            var dataLocationUpdate = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDataLocationUpdate>();
            dataLocationUpdate.AddDeviceBindingType(typeof(Bindings.Dnp3ClientBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(Bindings.OutstationCustomRequestBinding));
            dataLocationUpdate.AddDeviceBindingType(typeof(Bindings.OutstationMappingBinding));
        }

        /// <summary>
        /// Sender and arguments are ignored; the event only triggers the registration.
        /// </summary>
        void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            AddTypesToDataLocationUpdate();
        }
    }
}
