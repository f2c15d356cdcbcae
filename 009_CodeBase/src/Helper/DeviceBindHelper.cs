/*
 * Resolves a project meta object to either a connector or its device. A meta object holding an
 * explicit connector or a device object is handled, and anything else yields null.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.Helper
{
    public static class DeviceBindHelper
    {
        public static IConnector GetConnector(this IMetaObject metaObject, Func<IConnector, bool> predicate)
        {
            IObject objectToRead = metaObject.Object;

            switch (objectToRead)
            {
                // An explicit connector is returned as is, and the predicate is not applied to it.
                // Unlike GetDeviceObject, metaObject must not be null here.
                case IExplicitConnector explicitConnector:
                    return explicitConnector;
                case IDeviceObject deviceObject:
                    return deviceObject.Connectors.Cast<IConnector>().Where(predicate).FirstOrDefault();
                default:
                    return null;
            }
        }

        public static IDeviceObject GetDeviceObject(IMetaObject metaObject)
        {
            // A null meta object gives null here rather than an exception.
            IObject objectToRead = metaObject?.Object;

            switch (objectToRead)
            {
                case IExplicitConnector explicitConnector:
                    return explicitConnector.GetDeviceObject();
                case IDeviceObject deviceObject:
                    return deviceObject;
                default:
                    return null;
            }
        }
    }
}
