// Stand-in for the platform's device manager: what it tells of one device object of a project.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceManagerInfo : IDeviceManagerInfo
    {
        public DeviceManagerInfo(int nProjectHandle, Guid objectGuid, IObject obj)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Object = obj;
        }

        public Guid ObjectGuid { get; private set; }

        public int ProjectHandle { get; private set; }

        public IObject Object { get; private set; }

        private IDeviceObject Device
        {
            get { return Object as IDeviceObject; }
        }

        public bool IsExplicitConnector
        {
            get { return Object is IExplicitConnector; }
        }

        public bool IsDevice
        {
            get { return Device != null; }
        }

        /// <summary>
        /// The device's connectors of the module type and role.
        /// </summary>
        public IList<IConnector> FindConnectors(object moduleType, ConnectorRole role)
        {
            if (Device == null)
                return new List<IConnector>();
            int nModuleType = Convert.ToInt32(moduleType);
            return Device.Connectors.Cast<IConnector>().Where(c => c.ModuleType == nModuleType && c.ConnectorRole == role).ToList();
        }

        public string Version
        {
            get { return Device == null ? string.Empty : Device.DeviceIdentification.Version; }
        }

        public string Id
        {
            get { return Device == null ? string.Empty : Device.DeviceIdentification.Id; }
        }

        public int Type
        {
            get { return Device == null ? 0 : Device.DeviceIdentification.Type; }
        }
    }
}
