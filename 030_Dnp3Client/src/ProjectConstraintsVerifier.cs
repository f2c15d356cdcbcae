/*
 * Adds DNP3 checks on top of the base constraints verifier. Once all system instances are
 * available, it registers the plugin's binding types with the exportable-binding and
 * mapping-binding stores. Before each compile, it counts matching DNP3 module identifications in
 * the primary project and records a compile error when the count is above a fixed limit. Both
 * hooks call the base implementation first.
 */
using System;
using System.Linq;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase;
using CodeBase.DeviceBinding;
using CodeBase.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace Dnp3.Client
{
    [SystemInterface("Dnp3.Client.ProjectConstraintsVerifier")]
    [TypeGuid("{0eba7366-568e-47c1-bf84-d191f210d70d}")]
    public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
    {
        /// <summary>
        /// Upper bound on the combined outstation and client count; a project with exactly this
        /// many still passes.
        /// </summary>
        private const int MaximumDnp3Devices = 100;

        public override void OnAllSystemInstancesAvailable()
        {
            base.OnAllSystemInstancesAvailable();
            AttachExportableDeviceBinding();
            AttachMappingDeviceBinding();
        }

        protected override void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            base.OnBeforeCompile(sender, e);
            VerifyMaxDnp3Devices();
        }

        private static void VerifyMaxDnp3Devices()
        {
            // Find all DNP3 devices in the PrimaryProject.
            var projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            // The query walks every object of the project and keeps those whose meta object stub
            // reports a device object type. It then inspects each property, so an object adds one
            // row per matching device property, not one per object.
            var dnp3Devices = (from id in SystemInstances.ObjectMgr.GetAllObjects(projectHandle)
                               select new
                               {
                                   Guid = id,
                                   mos = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, id)
                               }
                               into e
                               where typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(e.mos.ObjectType)

                               from property in e.mos.Properties
                               let deviceProperty = property as PELTELOR.ElreVia.DeviceObject.IDeviceProperty
                               where !ReferenceEquals(deviceProperty, null)

                               let devId = deviceProperty.DeviceIdentification
                               let modId = devId as IModuleIdentification
                               where !ReferenceEquals(modId, null)
                               let isOutstation = modId.Id == "1026 8002" && modId.ModuleId == "0"
                               let isClient = modId.Id == "1026 8001" && modId.ModuleId == "0"
                               where isOutstation || isClient

                               select new
                               {
                                   IsOutstation = isOutstation,
                                   IsClient = isClient
                               }).ToList();

            var outstationCount = dnp3Devices.Count(dnp3Dev => dnp3Dev.IsOutstation);
            var clientCount = dnp3Devices.Count(dnp3Dev => dnp3Dev.IsClient);
            // Both flags can't be true at once because the ids differ, so the total equals the
            // list length. Example: 60 outstations and 41 clients give 101, which exceeds 100 and
            // raises the error; a total of 100 does not.
            var totalCount = outstationCount + clientCount;
            if (totalCount > MaximumDnp3Devices)
            {
                // Formatted with the invariant culture: the first placeholder gets the limit and
                // the second gets the actual count.
                var message = string.Format(CultureInfo.InvariantCulture,
                    Strings.ProjectConstraints_MaxDnp3Devices, MaximumDnp3Devices, totalCount);
                CompilationMessageStore.AddMessage(new CodeBase.Messages.Message(projectHandle, Guid.Empty, message,
                    Severity.Error, false, -1, 0, 0));
            }
        }

        private void AttachExportableDeviceBinding()
        {
            var exportableDevBindings = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ImportExport.IStoreExportableDeviceBinding>();
            exportableDevBindings.Add(typeof(Bindings.Dnp3ClientBinding));
            exportableDevBindings.Add(typeof(Bindings.TerminalBinding));
            exportableDevBindings.Add(typeof(Bindings.OutstationBinding));
            exportableDevBindings.Add(typeof(Bindings.OutstationMappingBinding));
            exportableDevBindings.Add(typeof(Bindings.OutstationCustomRequestBinding));
        }

        private void AttachMappingDeviceBinding()
        {
            var mappingSwitchBinding = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<Protocols.Verifiers.IStoreMappingDeviceBinding>();
            // Only the outstation mapping binding is registered as a mapping device binding.
            mappingSwitchBinding.Add(typeof(Bindings.OutstationMappingBinding));
        }
    }
}
