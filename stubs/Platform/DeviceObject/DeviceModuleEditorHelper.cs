// Stand-in for the platform's device object: gives the connector of a module reference, read
// from the object manager (for modification when asked).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceModuleEditorHelper : IIoModuleEditorHelper
    {
        readonly DeviceModuleReference _reference;

        public DeviceModuleEditorHelper(DeviceModuleReference reference)
        {
            _reference = reference;
        }

        public Guid ObjectGuid
        {
            get { return _reference.ObjectGuid; }
        }

        public IConnector GetConnector(bool bToModify)
        {
            int nProjectHandle = (int)_reference.ProjectHandle;
            IMetaObject meta = bToModify
                ? SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, _reference.ObjectGuid)
                : SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, _reference.ObjectGuid);
            IDeviceObject device = meta == null ? null : meta.Object as IDeviceObject;
            if (device == null)
                return null;
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.ConnectorId == _reference.ConnectorId)
                    return connector;
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
}
