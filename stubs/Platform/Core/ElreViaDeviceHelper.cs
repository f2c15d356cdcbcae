// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public static class ElreViaDeviceHelper
    {
        private const int CpuCategoryId = 43000;

        /// <summary>The project's first device in the CPU category; null when it has none.</summary>
        public static IDeviceObject GetCpuDevice(int projectHandle)
        {
            return GetDevicesByCategory(projectHandle, CpuCategoryId).FirstOrDefault();
        }

        /// <summary>The project's devices that list the category.</summary>
        public static IEnumerable<IDeviceObject> GetDevicesByCategory(int projectHandle, int category)
        {
            foreach (var guid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                if (SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guid)?.Object is IDeviceObject deviceObject
                    && deviceObject.DeviceInfo.Categories.Contains(category))
                {
                    yield return deviceObject;
                }
            }
        }

        /// <summary>The device's explicit connectors (its sub-objects) whose interface is an Ethernet one.</summary>
        public static IEnumerable<IExplicitConnector> EthernetConnectors(this IDeviceObject deviceObject)
        {
            var metaObject = deviceObject.MetaObject;
            foreach (var guid in metaObject.SubObjectGuids)
            {
                if (SystemInstances.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, guid)?.Object is IExplicitConnector connector
                    && connector.Interface != null && connector.Interface.IndexOf("Ethernet", System.StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    yield return connector;
                }
            }
        }
    }
}
