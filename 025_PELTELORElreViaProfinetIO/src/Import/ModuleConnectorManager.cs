using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
    using PELTELOR.ElreVia.ProfinetIO.GSDML;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    ///  Creates the connectors on module level (the slots of an access point that modules are
    ///  plugged into) and the names of their interfaces, as <see cref="SubmoduleConnectorManager"/>
    ///  does on submodule level.
    /// </summary>
    internal class ModuleConnectorManager
    {
        string devdescID;
        /// <summary>Incremented once per created connector, starting at 10 for every manager.</summary>
        int connectorID = 10;

        public ModuleConnectorManager(DeviceBuilder deviceBuilder, ISO15745Profile gsd)
        {
            ushort vendor = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
            ushort device = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);
            devdescID = PELTELOR.ElreVia.ProfinetIO.Scan.DevicePNIOScanFactory.CreateDeviceID(vendor, device);
        }

        /// <summary>Example: with devdescID "D" and module ID "M1" the result is "PNIO2-Module.D_M1".</summary>
        internal string CreateInterfaceName(ModuleItemT module)
        {
            return "PNIO2-Module" + string.Format(".{0}_{1}", devdescID, module.ID);
        }

        internal string CreateMainInterfaceName(DeviceAccessPointItemT dapItem)
        {
            return "PNIO2-Module" + string.Format(".{0}_{1}", devdescID, dapItem.ID);
        }

        /// <summary>
        /// A connector of the slots of the access point; each module that may be plugged there
        /// adds its interface name.
        /// </summary>
        internal IBuilderConnector3 CreateConnector(IBuilderDevice moduleDevice, string interfaceName, IBuilderAdapter adapter, List<ModuleItemT> possibleModules)
        {
            IBuilderConnector3 connector = moduleDevice.AddConnector(82, interfaceName, adapter) as IBuilderConnector3;
            connector.SetConnectorId(connectorID);
            connector.SetConnectorRole(ConnectorRole.AdapterConnector);
            if (possibleModules != null)
            {
                foreach (ModuleItemT module in possibleModules)
                    connector.AddAdditionalInterface(CreateInterfaceName(module));
            }
            connectorID++;
            return connector;
        }
    }
}
