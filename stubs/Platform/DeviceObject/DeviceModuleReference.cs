// Stand-in for the platform's device object: a connector in the I/O module tree of a project,
// named by its device object and connector id.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceModuleReference : IIoModuleReference
    {
        readonly int _nProjectHandle;
        readonly Guid _objectGuid;
        readonly int _nConnectorId;

        public DeviceModuleReference(int nProjectHandle, Guid objectGuid, int nConnectorId)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _nConnectorId = nConnectorId;
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public object ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public bool IsConnector
        {
            get { return true; }
        }

        public int ConnectorId
        {
            get { return _nConnectorId; }
        }

        public IIoModuleEditorHelper CreateEditorHelper()
        {
            return new DeviceModuleEditorHelper(this);
        }
    }
}
