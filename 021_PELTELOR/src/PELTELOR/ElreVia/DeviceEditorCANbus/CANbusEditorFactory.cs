/*
 * Decides which CAN-related connectors this editor plug-in serves and builds the editor for each
 * one. The host first calls GetMatch to score a connector: 100 means it is handled and -1 means it
 * is not. Create then chooses the editor class from the connector's module type and role. Create
 * returns null for any combination it does not cover, such as a CAN_TYPE connector whose role is
 * neither Source nor Master.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorCANbus;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [TypeGuid("{53FB015D-9BDF-43e7-9091-A2358F79FC7E}")]
    public class CANbusEditorFactory : IConnectorEditorFactory
    {
        #region IConnectorEditorFactory Members

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            int nModuleType = connector.ModuleType;
            // CAN bus and CAN module connectors match whatever their role is, but a CANopen
            // manager connector matches only in the Master role.
            if (nModuleType == CANConstants.CAN_TYPE ||
                (nModuleType == CANConstants.CANOPEN_MANAGER && connector.ConnectorRole == ConnectorRole.Master) ||
                (nModuleType == CANConstants.CAN_MODULE))
                return 100;
            if (nModuleType == CANConstants.REMOTE_DEVICE && connector.ConnectorRole == ConnectorRole.Master)
            {
                // A remote-device master with no dtmProgID attribute is served here, presumably
                // because no DTM takes it over.
                if (deviceObject.Attributes["dtmProgID"] == null)
                    return 100;
                string ignoreProcessChannels = deviceObject.Attributes["ignoreDtmProcessChannels"];
                // The ignoreDtmProcessChannels check ignores case, so "true" and "True" both give
                // 100, while null or any other text falls through to -1.
                if (ignoreProcessChannels != null && ignoreProcessChannels.ToUpperInvariant() == "TRUE")
                    return 100;
                return -1;
            }
            // The device's own identification type and the connector's module type must both be
            // SAFE_REMOTE_DEVICE, and the connector must be a Source.
            if (deviceObject.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE &&
                nModuleType == CANConstants.SAFE_REMOTE_DEVICE &&
               connector.ConnectorRole == ConnectorRole.Source)
                return 100;
            return -1;
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            int nModuleType = connector.ModuleType;
            if (nModuleType == CANConstants.CAN_TYPE && connector.ConnectorRole == ConnectorRole.Source) // CAN bus
                return new CANbusConnectorEditor(deviceObject, connector, paramFilter);
            // A CAN_TYPE connector in the Master role reaches this line because the Source test
            // above failed, and it gets the CANopen master editor.
            if ((nModuleType == CANConstants.CAN_TYPE || nModuleType == CANConstants.CANOPEN_MANAGER) && connector.ConnectorRole == ConnectorRole.Master) // CAN Master
                return new CANopenMasterConnectorEditor(deviceObject, connector, paramFilter);
            if (nModuleType == CANConstants.CAN_MODULE)
                return new CANopenModuleConnectorEditor(deviceObject, connector, paramFilter);
            // Create does not check the role here, so it builds a remote-device editor for any
            // role, even though GetMatch scored only the Master role.
            if (nModuleType == CANConstants.REMOTE_DEVICE)  // Remote Device
                return new CANopenRemoteDeviceConnectorEditor(deviceObject, connector, paramFilter);
            if (nModuleType == CANConstants.SAFE_REMOTE_DEVICE)  // Remote Safe Device
                return new Safety.CANopenSafetyEditor (deviceObject, connector, paramFilter);
            return null;
        }

        #endregion
    }
}
