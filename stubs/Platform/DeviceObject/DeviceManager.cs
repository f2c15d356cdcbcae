// Stand-in for the platform's device manager (of the device object plug-in, which this repo holds
// only a sliver of): the system instance for IDeviceManager. It answers from the device objects of
// the open projects (the stand-in's GenericDeviceObject and any other IDeviceObject): their
// information, parents and children, and buffers of the devices a predicate picks. It tells its
// listeners of a device update (the device replace command); devices are not plugged or readdressed
// here, so those events are never raised.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
    public class DeviceManager : IDeviceManager9
    {
        public event DeviceCancelEventHandler DeviceUpdating;

        public event DeviceEventHandler DeviceUpdated;

        public event EventHandler<DeviceCancelEventArgs> DevicePlugging;

        public event DeviceEventHandler DevicePlugged;

        public event DeviceAddressChangingEventHandler DeviceAddressChanging;

        /// <summary>Tells the listeners that the device is about to be updated to the target; the reason of the first that refuses, else null.</summary>
        internal Exception RaiseDeviceUpdating(int nProjectHandle, Guid objectGuid, IDeviceManagerInfo target)
        {
            var e = new DeviceCancelEventArgs { ProjectHandle = nProjectHandle, ObjectGuid = objectGuid, DeviceIdentification = target };
            foreach (DeviceCancelEventHandler handler in DeviceUpdating == null ? new Delegate[0] : DeviceUpdating.GetInvocationList())
            {
                handler(this, e);
                if (e.CancelReason != null)
                    return e.CancelReason;
            }
            return null;
        }

        internal void RaiseDeviceUpdated(int nProjectHandle, Guid objectGuid, IDeviceIdentification target)
        {
            if (DeviceUpdated != null)
                DeviceUpdated(this, new DeviceEventArgs { ProjectHandle = nProjectHandle, ObjectGuid = objectGuid, DeviceIdentification = target });
        }

        public IDeviceManagerInfo CreateInfo(IDeviceObject device)
        {
            if (device == null || device.MetaObject == null)
                return null;
            return new DeviceManagerInfo(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid, device);
        }

        /// <summary>
        /// The information of an object that is a device (else null).
        /// </summary>
        public IDeviceManagerInfo CreateInfo(IObject obj)
        {
            return CreateInfo(obj as IDeviceObject);
        }

        public IDeviceManagerInfo CreateInfo(int projectHandle, Guid slaveGuid)
        {
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, slaveGuid);
            return meta == null ? null : new DeviceManagerInfo(projectHandle, slaveGuid, meta.Object);
        }

        public IDeviceManagerInfo CreateInfo(object projectHandle, object objectGuid)
        {
            return CreateInfo(Convert.ToInt32(projectHandle), (Guid)objectGuid);
        }

        /// <summary>
        /// The device that the connector's device sits below.
        /// </summary>
        public IDeviceManagerInfo GetParent(IConnector slaveConn)
        {
            IDeviceObject device = slaveConn == null ? null : slaveConn.GetDeviceObject();
            if (device == null || device.MetaObject == null || device.MetaObject.ParentObjectGuid == Guid.Empty)
                return null;
            return CreateInfo(device.MetaObject.ProjectHandle, device.MetaObject.ParentObjectGuid);
        }

        /// <summary>
        /// The devices below the connector's device.
        /// </summary>
        public IList<IDeviceManagerInfo> GetChildDevices(IConnector masterCon)
        {
            IDeviceObject device = masterCon == null ? null : masterCon.GetDeviceObject();
            var children = new List<IDeviceManagerInfo>();
            if (device == null || device.MetaObject == null)
                return children;
            foreach (Guid guid in device.MetaObject.SubObjectGuids)
            {
                IDeviceManagerInfo info = CreateInfo(device.MetaObject.ProjectHandle, guid);
                if (info != null && info.IsDevice)
                    children.Add(info);
            }
            return children;
        }

        /// <summary>
        /// No PLCopen XML import runs in the stand-in.
        /// </summary>
        public bool IsPLCOpenXMLImport
        {
            get { return false; }
        }

        public void ChangeActiveChildConnector(int handle, Guid guid, object connectorId)
        {
        }

        public IDeviceManagerBuffer CreateDeviceBuffer(object checkIsPNSlaveDevice)
        {
            var predicate = checkIsPNSlaveDevice as Predicate<IDeviceManagerInfo>;
            var function = checkIsPNSlaveDevice as Func<IDeviceManagerInfo, bool>;
            if (predicate != null)
                return CreateDeviceBuffer(predicate);
            if (function != null)
                return CreateDeviceBuffer(function);
            return new DeviceManagerBuffer(this, info => true);
        }

        public IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> isDevice)
        {
            return new DeviceManagerBuffer(this, info => isDevice(info));
        }

        public IDeviceManagerBuffer CreateDeviceBuffer(Func<IDeviceManagerInfo, bool> isDevice)
        {
            return new DeviceManagerBuffer(this, isDevice);
        }

        /// <summary>
        /// The device objects of the primary project.
        /// </summary>
        internal IEnumerable<IDeviceManagerInfo> GetDevices()
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
                yield break;
            foreach (Guid guid in SystemInstances.ObjectMgr.GetAllObjects(project.Handle))
            {
                IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                if (mos != null && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                    yield return CreateInfo(project.Handle, guid);
            }
        }
    }
}
