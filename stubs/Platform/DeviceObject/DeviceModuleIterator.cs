// Stand-in for the platform's device object: walks the I/O module tree from a connector. The
// children of a connector are the child connectors of the devices below its device.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceModuleIterator : IIoModuleIterator
    {
        readonly Stack<KeyValuePair<List<DeviceModuleReference>, int>> _path = new Stack<KeyValuePair<List<DeviceModuleReference>, int>>();

        public DeviceModuleIterator(IConnector connector)
        {
            IMetaObject meta = connector.GetDeviceObject().MetaObject;
            _path.Push(new KeyValuePair<List<DeviceModuleReference>, int>(
                new List<DeviceModuleReference> { new DeviceModuleReference(meta.ProjectHandle, meta.ObjectGuid, connector.ConnectorId) }, 0));
        }

        public IIoModuleReference Current
        {
            get { return _path.Peek().Key[_path.Peek().Value]; }
        }

        static List<DeviceModuleReference> Children(DeviceModuleReference reference)
        {
            var children = new List<DeviceModuleReference>();
            int nProjectHandle = (int)reference.ProjectHandle;
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, reference.ObjectGuid);
            foreach (Guid guid in meta.SubObjectGuids)
            {
                IMetaObject child = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                IDeviceObject device = child == null ? null : child.Object as IDeviceObject;
                if (device == null)
                    continue;
                foreach (IConnector connector in device.Connectors)
                {
                    if (connector.ConnectorRole == ConnectorRole.Child)
                    {
                        children.Add(new DeviceModuleReference(nProjectHandle, guid, connector.ConnectorId));
                        break;
                    }
                }
            }
            return children;
        }

        public bool MoveToFirstChild()
        {
            List<DeviceModuleReference> children = Children((DeviceModuleReference)Current);
            if (children.Count == 0)
                return false;
            _path.Push(new KeyValuePair<List<DeviceModuleReference>, int>(children, 0));
            return true;
        }

        public bool MoveToNextSibling()
        {
            KeyValuePair<List<DeviceModuleReference>, int> level = _path.Peek();
            if (level.Value + 1 >= level.Key.Count)
                return false;
            _path.Pop();
            _path.Push(new KeyValuePair<List<DeviceModuleReference>, int>(level.Key, level.Value + 1));
            return true;
        }

        public bool MoveToParent()
        {
            if (_path.Count <= 1)
                return false;
            _path.Pop();
            return true;
        }
    }
}
