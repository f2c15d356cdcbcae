using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The J1939 devices of a project: the ECU connector of a device, whether it is the local
    /// device (the controller's own ECU), the J1939 manager above it and its database; the helpers
    /// J1939 shares with the CANbus editor (PLC, IO application, IEC identifiers) are CANHelper's.
    /// </summary>
    public static class J1939Helper
    {
        /// <summary>
        /// The folder of the J1939 databases (*.db) of the installation.
        /// </summary>
        public static string GetDatabaseFolder()
        {
            return Path.Combine(ComponentManager.Singleton.RootFolder, "J1939");
        }

        private static IConnector FindConnector(IDeviceObject device, int nModuleType)
        {
            return device == null ? null : device.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ModuleType == nModuleType);
        }

        /// <summary>
        /// A device whose ECU connector says it is the local device.
        /// </summary>
        public static bool IsLocalDevice(IDeviceObject device)
        {
            IConnector connector = FindConnector(device, J1939Constants.DEVICE_TYPE);
            if (connector == null || !connector.HostParameterSet.Contains(J1939Constants.ECU_LOCALDEVICE))
                return false;
            return APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetBoolean(connector.HostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE).Value);
        }

        /// <summary>
        /// The J1939 manager the device sits below (the device itself when it is one).
        /// </summary>
        public static IDeviceObject GetJ1939ManagerDevice(IDeviceObject device)
        {
            while (device != null)
            {
                if (device.Connectors.Cast<IConnector>().Any(c => c.ModuleType == J1939Constants.MANAGER_TYPE && c.ConnectorRole == ConnectorRole.Parent))
                    return device;
                IMetaObject meta = device.MetaObject;
                if (meta == null || meta.ParentObjectGuid == Guid.Empty)
                    return null;
                IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid);
                device = parent == null ? null : parent.Object as IDeviceObject;
            }
            return null;
        }

        /// <summary>
        /// The database file the manager names, in the database folder; empty without one.
        /// </summary>
        public static string GetCurrentDatabasePath(IDeviceObject manager)
        {
            IConnector connector = manager == null ? null : manager.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ModuleType == J1939Constants.MANAGER_TYPE && c.ConnectorRole == ConnectorRole.Parent);
            if (connector == null || !connector.HostParameterSet.Contains(J1939Constants.MANAGER_DATABASE_NAME))
                return string.Empty;
            string stName = connector.HostParameterSet.GetParameter(J1939Constants.MANAGER_DATABASE_NAME).Value;
            return string.IsNullOrEmpty(stName) ? string.Empty : Path.Combine(GetDatabaseFolder(), stName);
        }

        public static IDeviceObject GetPLCDevice(IDeviceObject device)
        {
            return CANHelper.GetPLCDevice(device);
        }

        public static Guid GetIoApplicationGuid(IDeviceObject PLC)
        {
            return CANHelper.GetIoApplicationGuid(PLC);
        }

        public static string BuildIecIdentifier(string sName)
        {
            return CANHelper.BuildIecIdentifier(sName);
        }

        /// <summary>
        /// The driver of a local ECU uses another function block instance than that of a remote
        /// one. The device objects here carry no driver information (required libraries with
        /// their FB instances), so there is no instance to switch; the local-device parameter
        /// that the caller writes is what the editors read.
        /// </summary>
        public static void SetFBInstance(IDeviceObject device, bool bLocalDevice)
        {
        }
    }
}
