// Stand-in for the platform's PLC logic object: the node of a controller (below its device) that
// holds the controller's applications.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.PlcLogicObject
{
    [TypeGuid("{40b404f9-e5dc-42c6-907f-c89f4a517386}")]
    [StorageVersion("3.3.0.0")]
    public class PlcLogicObject : GenericObject2, IPlcLogicObject, IObject
    {
        public IMetaObject MetaObject { get; set; }

        /// <summary>The name of the device the node belongs to; empty without one.</summary>
        public string DeviceName
        {
            get
            {
                if (MetaObject == null || MetaObject.ParentObjectGuid == Guid.Empty)
                    return string.Empty;
                IMetaObjectStub device = SystemInstances.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid);
                return device == null ? string.Empty : device.Name;
            }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        public bool CanRename
        {
            get { return false; }
        }

        public bool CheckName(string stName)
        {
            return !string.IsNullOrEmpty(stName);
        }

        public void HandleRenamed()
        {
        }

        /// <summary>The node sits below a device, or stands alone in a project without devices.</summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject == null || parentObject is IDeviceObject;
        }

        /// <summary>What may sit below a controller is decided by the children.</summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return true;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return AcceptsParentObject(parentObject) ? 0 : -1;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }
    }
}
