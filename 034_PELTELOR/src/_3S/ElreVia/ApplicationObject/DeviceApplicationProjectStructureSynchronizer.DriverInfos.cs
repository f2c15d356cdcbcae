/*
 * Lists the driver infos found on one project structure node.
 */
namespace PELTELOR.ElreVia.ApplicationObject
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    public partial class DeviceApplicationProjectStructureSynchronizer
    {
        /// <summary>
        /// The driver infos of a device node: the device's own and those of its connectors, each
        /// that has one.
        /// </summary>
        private static IEnumerable<IDriverInfo> EnumerateDriverInfos(IPSNode deviceNode)
        {
            // A node whose object is not a device yields nothing.
            IDeviceObject device = deviceNode.GetObject(false) as IDeviceObject;
            if (device == null)
                yield break;
            IDeviceObject2 device2 = device as IDeviceObject2;
            // Only devices that implement IDeviceObject2 can have their own driver info. It comes
            // first, before any connector's.
            if (device2 != null && device2.DriverInfo != null)
                yield return device2.DriverInfo;
            // Without connectors, only the device's own info, if any, is yielded.
            if (device.Connectors == null)
                yield break;
            foreach (IConnector connector in device.Connectors)
            {
                IConnector2 connector2 = connector as IConnector2;
                // Connectors without IConnector2 or without a driver info are skipped. The rest
                // follow in connector order.
                if (connector2 != null && connector2.DriverInfo != null)
                    yield return connector2.DriverInfo;
            }
        }
    }
}
