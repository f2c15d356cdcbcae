// Stand-in for the platform's device object: walks the IO module tree of a project. A module is a
// connector of a device: the parent of a child-side connector is the parent-side connector of the
// device above it (the one of the same interface, else the first), the children of a parent-side
// connector are the child-side connectors of the devices below it.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class IoModuleIterator : IIoModuleIterator
    {
        private DeviceConnector _current;
        private List<DeviceConnector> _siblings;
        private int _nIndex;

        public IoModuleIterator(DeviceConnector start)
        {
            _current = start;
        }

        public IIoModuleReference Current
        {
            get { return _current == null ? null : new IoModuleReference(_current); }
        }

        public bool MoveToParent()
        {
            DeviceConnector parent = ParentOf(_current);
            if (parent == null)
                return false;
            _current = parent;
            _siblings = null;
            return true;
        }

        public bool MoveToFirstChild()
        {
            List<DeviceConnector> children = ChildrenOf(_current);
            if (children.Count == 0)
                return false;
            _siblings = children;
            _nIndex = 0;
            _current = children[0];
            return true;
        }

        public bool MoveToNextSibling()
        {
            if (_siblings == null)
            {
                _siblings = ChildrenOf(ParentOf(_current));
                _nIndex = _siblings.FindIndex(c => Same(c, _current));
            }
            if (_nIndex < 0 || _nIndex + 1 >= _siblings.Count)
                return false;
            _current = _siblings[++_nIndex];
            return true;
        }

        public void Dispose()
        {
        }

        private static bool Same(DeviceConnector a, DeviceConnector b)
        {
            return a.ConnectorId == b.ConnectorId && a.Device != null && b.Device != null && a.Device.MetaObject != null && b.Device.MetaObject != null
                && a.Device.MetaObject.ObjectGuid == b.Device.MetaObject.ObjectGuid;
        }

        private static GenericDeviceObject Read(int nProjectHandle, Guid objectGuid)
        {
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            return meta == null ? null : meta.Object as GenericDeviceObject;
        }

        internal static DeviceConnector ParentOf(DeviceConnector connector)
        {
            if (connector == null || connector.ConnectorRole != ConnectorRole.Child)
                return null;
            var host = connector.GetHost() as GenericDeviceObject;
            if (host == null)
                return null;
            List<DeviceConnector> parents = host.Connectors.Cast<DeviceConnector>().Where(c => c.ConnectorRole == ConnectorRole.Parent).ToList();
            return parents.FirstOrDefault(c => c.Interface == connector.Interface) ?? parents.FirstOrDefault();
        }

        internal static List<DeviceConnector> ChildrenOf(DeviceConnector connector)
        {
            var children = new List<DeviceConnector>();
            if (connector == null || connector.ConnectorRole != ConnectorRole.Parent || connector.Device == null || connector.Device.MetaObject == null)
                return children;
            IMetaObject meta = connector.Device.MetaObject;
            foreach (Guid sub in meta.SubObjectGuids)
            {
                GenericDeviceObject device = Read(meta.ProjectHandle, sub);
                if (device == null)
                    continue;
                DeviceConnector child = device.Connectors.Cast<DeviceConnector>().FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Child && ParentOf(c) != null && Same(ParentOf(c), connector));
                if (child != null)
                    children.Add(child);
            }
            return children;
        }
    }

    /// <summary>A connector of a device in the IO module tree.</summary>
    public class IoModuleReference : IIoModuleReference, IIoModuleEditorHelper
    {
        private readonly DeviceConnector _connector;

        public IoModuleReference(DeviceConnector connector)
        {
            _connector = connector;
        }

        public Guid ObjectGuid
        {
            get { return _connector.Device.MetaObject.ObjectGuid; }
        }

        public bool IsConnector
        {
            get { return true; }
        }

        public object ProjectHandle
        {
            get { return _connector.Device.MetaObject.ProjectHandle; }
        }

        public IIoModuleEditorHelper CreateEditorHelper()
        {
            return this;
        }

        public IConnector GetConnector(bool bAllSlots)
        {
            return _connector;
        }

        public void Dispose()
        {
        }
    }
}
