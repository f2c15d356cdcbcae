/*
 * Builds the adapters and connectors that attach GSDML submodule slots to a module device on the
 * description builder. The constructor computes the device ID once from the profile's vendor and
 * device numbers, and that ID appears in every interface name, which has the form
 * PNIO2-Submodule.<device ID>_<module ID>. CreateAdapter picks a fixed or slot adapter from the
 * subslot configuration. CreateConnector then attaches that adapter to the module device with
 * consecutive connector IDs and adds one extra interface name per possible submodule.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
    using PELTELOR.ElreVia.ProfinetIO.GSDML;

    /// <summary>
    ///  Erstellung von IOAdapter, IOConnector auf Submodul-Ebene.
    /// </summary>
    internal class SubmoduleConnectorManager
    {
        DeviceBuilder deviceBuilder;
        ISO15745Profile gsd;

        string devdescID;
        /// <summary>
        /// Advanced after each connector, so connectors from one manager get 10, 11, 12 and so on.
        /// </summary>
        int connectorID = 10;

        public SubmoduleConnectorManager(DeviceBuilder deviceBuilder, ISO15745Profile gsd)
        {
            this.deviceBuilder = deviceBuilder;
            this.gsd = gsd;

            // Throws if either identity value lacks the 0x prefix, so construction fails for such
            // a profile.
            ushort vendor = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
            ushort device = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
            devdescID = PELTELOR.ElreVia.ProfinetIO.Scan.DevicePNIOScanFactory.CreateDeviceID(vendor, device);
        }

        internal IBuilderAdapter CreateAdapter(IBuilderModuleDevice2 moduleDevice, SubslotConfig slotConfig)
        {
            // A fixed subslot gets a module list holding only its one fixed submodule.
            if (slotConfig.slotType == SlotType.Fixed)
            {
                IBuilderModule module = deviceBuilder.CreateGlobalSubmodule(slotConfig.fixedModule);                
                IBuilderModuleList moduleList = deviceBuilder.Device.CreateModuleList(module);
                IBuilderFixedAdapter adapter = moduleDevice.CreateFixedAdapter(moduleList);
               
                return adapter;
            }
            else if (slotConfig.slotType == SlotType.Slot)
            {
                // The configured module wins; otherwise the first possible module becomes the
                // default.
                SubmoduleItemT defaultModule = slotConfig.usedModule;
                if (defaultModule == null && slotConfig.possibleModules.Count > 0)
                    defaultModule = slotConfig.possibleModules[0];


                IBuilderModule module = deviceBuilder.CreateGlobalSubmodule(defaultModule);
                IBuilderSlotAdapter adapter = moduleDevice.CreateSlotAdapter(1, true);

                // Only a module configured on the access point is placed in the slot's list; a
                // default taken from possibleModules is created as a global submodule but not set
                // on the adapter.
                if (slotConfig.usedModule != null) // configured on dap level, read from module
                {
                    IBuilderModuleList moduleList = deviceBuilder.Device.CreateModuleList(module);
                    adapter.SetModuleList(moduleList);
                }

                return adapter;
            }
            else
                throw new System.Exception("not impl 7855");
        }

        internal IBuilderConnector3 CreateConnector(int hostPath, IBuilderModuleDevice2 moduleDevice, string interfaceName, IBuilderAdapter adapter,
            List<SubmoduleItemT> possibleModules)
        {
            IBuilderConnector3 connector = moduleDevice.AddConnector(84, interfaceName, adapter) as IBuilderConnector3;

            // The current counter value is used here and advanced only at the end of the method.
            connector.SetConnectorId(connectorID);
            connector.SetConnectorRole(ConnectorRole.AdapterConnector);
            connector.SetHostPath(hostPath);

            // The interfaceName parameter is reused: the connector was added with the main
            // interface, and each possible submodule adds its own name as an additional interface.
            if (possibleModules != null)
            {
                foreach (SubmoduleItemT submodule in possibleModules)
                {
                    interfaceName = CreateInterfaceName(submodule);
                    connector.AddAdditionalInterface(interfaceName);
                }
            }

            connectorID++;

            return connector;
        }   
     

        internal string CreateInterfaceName(SubmoduleItemT submodule)
        {            
            return "PNIO2-Submodule" + string.Format(".{0}_{1}", devdescID, submodule.ID);
        }

        internal string CreateMainInterfaceName(ModuleItemT module)
        {
            return "PNIO2-Submodule" + string.Format(".{0}_{1}", devdescID, module.ID);
        }

        /// <summary>
        /// Static form for callers without a manager instance; it recomputes the device ID from the
        /// profile, so for the same profile and submodule it gives the same name as the instance
        /// method.
        /// </summary>
        internal static string CreateInterfaceName(ISO15745Profile gsd,  DeviceAccessPointItemT dapItem, SubmoduleItemT submodule)
        {
            ushort vendor = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
            ushort device = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
            string devdescID = PELTELOR.ElreVia.ProfinetIO.Scan.DevicePNIOScanFactory.CreateDeviceID(vendor, device);

            return "PNIO2-Submodule" + string.Format(".{0}_{1}", devdescID, submodule.ID);
        }

    }
}
