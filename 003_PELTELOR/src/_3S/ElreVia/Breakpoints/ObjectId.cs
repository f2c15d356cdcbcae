/*
 * Pairs a project handle with an object guid as an immutable key that compares by value.
 * PositionData uses it to identify the object a position belongs to. ToString asks the object
 * manager for the full name. GetQualifiedName builds a dotted name that is prefixed only by
 * application and device ancestors.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.Breakpoints
{
    ////////////////////////////////////////////////////////////////////////////
    /// ObjectId
    ///
    internal class ObjectId
    {
        //==========================================================================================
        private Int32 _nProjectHandle;
        /// <summary>
        /// Both fields are set only in the constructor, so equality and hash code stay stable while
        /// an instance is used as a hash key.
        /// </summary>
        private Guid _objectGuid;
        //==========================================================================================
        public ObjectId(Int32 nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }
        //==========================================================================================
        public Int32 ProjectHandle
        {
            get { return _nProjectHandle; }
        }
        //==========================================================================================
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }
        //==========================================================================================
        public override bool Equals(object obj)
        {
            // Equal only when both the project handle and the object guid match; the same guid in
            // another project is a different id.
            return (null!=obj) &&
                    (obj is ObjectId) &&
                    ((ObjectId)obj).ProjectHandle == _nProjectHandle &&
                    ((ObjectId)obj).ObjectGuid == _objectGuid;
        }
        //==========================================================================================
        public override int GetHashCode()
        {
            // The XOR of both parts stays consistent with Equals, because equal ids have equal
            // parts and therefore equal hashes.
            return _objectGuid.GetHashCode() ^ _nProjectHandle.GetHashCode();
        }
        //==========================================================================================
        public override string ToString()
        {
            return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
        }
        //==========================================================================================
        public string GetQualifiedName()
        {
            // An object that no longer exists gives an empty string instead of an exception.
            if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
            {
                return string.Empty;
            }
            IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
            if (null == moStub)
            {
                return string.Empty;
            }
            string stName = moStub.Name;
            // Climbs to the root, prefixing the name of each application or device ancestor and
            // passing over folders and other parents. For example, "Prog" under application "App"
            // under device "Dev" yields "Dev.App.Prog".
            while (moStub.ParentObjectGuid != Guid.Empty)
            {
                moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, moStub.ParentObjectGuid);
                if (   typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(moStub.ObjectType) 
                    || typeof(DeviceObject.IDeviceObject).IsAssignableFrom(moStub.ObjectType))
                {
                    stName = stName.Insert(0, moStub.Name + ".");
                }
            }
            return stName;
        }
    }
}
