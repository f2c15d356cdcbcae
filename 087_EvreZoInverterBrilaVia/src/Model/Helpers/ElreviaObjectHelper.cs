/*
 * Helpers that navigate a project's object tree through SystemInstances.ObjectMgr, with objects
 * addressed by project handle and GUID. One group finds named folders among a node's children in
 * the devices structured view. Another walks meta-object stubs upward, to the root device or to
 * the nearest ancestor of a given type. A third searches descendants depth-first for a type and
 * optional name, and the last fetches a drive customization under a device or creates one. Names
 * are compared case-insensitively through ToLowerInvariant. Failed lookups give Guid.Empty for
 * GUID results and null for objects, and full objects are loaded for reading only once a stub
 * lookup has found a GUID.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using EvreZo.Common;
using EvreZo.Common.SoftParameters;
using System;

namespace EvreZo.Inverter.BrilaVia.Model.Helpers
{
    public class ElreviaObjectHelper
    {
        public static readonly Guid GUID_DUTOBJECT = new Guid("{2db5746d-d284-4425-9f7f-2663a34b0ebc}");
        public static readonly Guid GUID_GVLOBJECT = new Guid("{ffbfa93a-b94d-45fc-a329-229860183b1d}");
        public static readonly Guid GUID_POUOBJECT = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        public static readonly Guid GUID_STIMPLEMENTATIONOBJECT = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");
        public static readonly Guid GUID_ST_IMPLEMENTATION_OBJFACTORY = new Guid("{cc393387-a21c-4f68-a3e3-84c36951965d}");
        /// <summary>
        /// This view is passed to GetStructuredView in both folder lookups, so folders are looked
        /// up in this structured view.
        /// </summary>
        public static readonly Guid GUID_DEVICES_STRUCTUREDVIEW = new Guid("d9b2b2cc-ea99-4c3b-aa42-1e5c49e65b84");
        public static readonly Guid GUID_FOLDEROBJECT = new Guid("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}");
        public static readonly Guid GUID_TEXTLISTOBJECTFACTORY = new Guid("7A60005B-E690-45b3-8ACA-CD15950A3E73");
        /// <summary>
        /// GetDriveCustomizationFromPDQ uses this factory when a device has no drive customization
        /// yet.
        /// </summary>
        public static readonly Guid GUID_DRIVECUSTOMIZATION_FACTORY = new Guid("{46DA3110-34A2-4595-9C95-7B4CFAF412E5}");

        /// <summary>
        /// Looks only at the direct children of the parent node, not deeper. It returns null when
        /// the parent is not in the view or no child has the name.
        /// </summary>
        public static ISVNode2 GetFolder(Guid parentObjectGuid, string folderName, int projectHandle)
        {
            //get the structured device view
            IStructuredView structuredView = SystemInstances.ObjectMgr.GetStructuredView(projectHandle, GUID_DEVICES_STRUCTUREDVIEW);

            //get the parent node
            ISVNode2 parentNode = (ISVNode2)structuredView.GetNode(parentObjectGuid);

            if (parentNode != null)
            {
                //look for existing folder
                ISVNode2 folderNode = null;
                // The bool result is not needed, because the out value is already null when
                // nothing matched.
                NodeNamePresent(folderName, parentNode, out folderNode);
                return folderNode;
            }
            return null;
        }

        /// <summary>
        /// Finds a folder beside the peer, meaning a child of the peer's parent node. The peer must
        /// be in the view and have a parent, since parentNode.Parent is read without a check.
        /// </summary>
        public static ISVNode2 GetPeerFolder(Guid peerObjectGuid, string folderName, int projectHandle)
        {
            //get the structured device view
            IStructuredView structuredView = SystemInstances.ObjectMgr.GetStructuredView(projectHandle, GUID_DEVICES_STRUCTUREDVIEW);

            //get the parent node
            ISVNode2 parentNode = (ISVNode2)structuredView.GetNode(peerObjectGuid);
            ISVNode2 returnFolder = GetFolder(parentNode.Parent.ObjectGuid, folderName, projectHandle);
            return returnFolder;
        }

        public static bool NodeNamePresent(string name, ISVNode2 parentNode)
        {
            ISVNode2 returnNode = null;
            return NodeNamePresent(name, parentNode, out returnNode);
        }

        /// <summary>
        /// The first child whose name matches wins. A null parent or null name gives false with a
        /// null node.
        /// </summary>
        public static bool NodeNamePresent(string name, ISVNode2 parentNode, out ISVNode2 returnNode)
        {
            if (parentNode != null && name != null)
            {
                foreach (ISVNode2 node in parentNode.Children)
                {
                    // Both sides are lowercased, so "Drives" matches a child named "drives".
                    if (node.Name.ToLowerInvariant() == name.ToLowerInvariant())
                    {
                        returnNode = node;
                        return true;
                    }
                }
            }
            returnNode = null;
            return false;
        }

        /// <summary>
        /// get the ApplicationObject for a IDeviceObject
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <returns>found ApplicationObject or null if not found</returns>
        public static IApplicationObject5 GetApplicationObjectForDevice(int nProjectHandle, IDeviceObject deviceObject)
        {
            IApplicationObject5 returnValue = null;

            IMetaObjectStub deviceObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, deviceObject.MetaObject.ObjectGuid);
            // GetChildObjectGuid searches depth-first, so the application may sit below
            // intermediate objects rather than directly under the device.
            Guid appChildGuid = GetChildObjectGuid(deviceObjectStub, typeof(IApplicationObject5));
            if (appChildGuid != Guid.Empty)
            {
                // Guid.Empty skips loading, so a device without an application gives null. An
                // object of another type also gives null, through the as cast.
                returnValue = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, appChildGuid).Object as IApplicationObject5;
            }
            return returnValue;
        }

        /// <summary>
        /// Does the same as the overload above, but takes the device GUID directly instead of
        /// reading it from deviceObject.MetaObject.
        /// </summary>
        public static IApplicationObject5 GetApplicationObjectForDevice(int nProjectHandle, Guid deviceGuid)
        {
            IApplicationObject5 returnValue = null;

            IMetaObjectStub deviceObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, deviceGuid);
            Guid appChildGuid = GetChildObjectGuid(deviceObjectStub, typeof(IApplicationObject5));
            if (appChildGuid != Guid.Empty)
            {
                returnValue = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, appChildGuid).Object as IApplicationObject5;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the root of the object's tree if that root is a device, else null. For example,
        /// an object nested under an application under a device gives that device.
        /// </summary>
        public static IDeviceObject GetDeviceObject(int projectHandle, Guid objectGuid)
        {
            var stub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

            // The root is the stub whose ParentObjectGuid is Guid.Empty. If objectGuid is itself a
            // root, the loop body never runs.
            while (stub.ParentObjectGuid != Guid.Empty)
            {
                stub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, stub.ParentObjectGuid);
            }

            IMetaObject device = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, stub.ObjectGuid);
            if (device != null)
            {
                // The type test uses the stub's ObjectType. A root of another kind gives null,
                // even though it was loaded.
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    return device.Object as IDeviceObject;
                }
            }
            return null;
        }

        public static IDeviceObject GetDeviceObject(IMetaObject metaObject)
        {
            if (metaObject != null)
            { 
                return GetDeviceObject(metaObject.ProjectHandle, metaObject.ObjectGuid);
            }
            return null;
        }

        /// <summary>
        /// get the ApplicationObject from the parent of MetaObject or its parent etc
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="childGuid"></param>
        /// <returns>found ApplicationObject or null if not found</returns>
        public static IApplicationObject5 GetParentApplicationObject(int nProjectHandle, Guid childGuid)
        {
            IApplicationObject5 returnValue = null;

            IMetaObjectStub childObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid);
            Guid appParentGuid = GetParentObjectGuid(childObjectStub, typeof(IApplicationObject5), null);
            if (appParentGuid != Guid.Empty)
            {
                returnValue = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, appParentGuid).Object as IApplicationObject5;
            }
            return returnValue;
        }

        public static IApplicationObject5 GetParentApplicationObject(IMetaObject metaObject)
        {
            if (metaObject != null)
            {
                return GetParentApplicationObject(metaObject.ProjectHandle, metaObject.ObjectGuid);
            }
            return null;
        }

        /// <summary>
        /// find the first parent where the objectType of the metaObject is equal or derrived objectType
        /// </summary>
        /// <param name="childMo">the meta object that shall get return the parent</param>
        /// <param name="objectType">the base class that shall be fulfilled</param>
        /// <param name="objectName">the name that the parent shall have</param>
        /// <returns>the guid of the parent object that matches the requirements or Guid.Empty</returns>
        public static Guid GetParentObjectGuid(IMetaObject childMo, Type objectType, string objectName)
        {
            Guid parentGuid = Guid.Empty;

            IMetaObjectStub parentMoStub = SystemInstances.ObjectMgr.GetMetaObjectStub(childMo.ProjectHandle, childMo.ParentObjectGuid);
            if (objectType.IsAssignableFrom(parentMoStub.ObjectType))
            {
                if (objectName == null)
                {
                    parentGuid = parentMoStub.ObjectGuid;
                }
                else
                {
                    if (parentMoStub.Name.ToLowerInvariant() == objectName.ToLowerInvariant())
                    {
                        parentGuid = parentMoStub.ObjectGuid;
                    }
                }
            }
            else
            {
                // The walk continues through the stub overload, which ends at the root.
                parentGuid = GetParentObjectGuid(parentMoStub, objectType, objectName);
            }

            return parentGuid;
        }

        /// <summary>
        /// Same walk as the IMetaObject overload, starting from a stub. The walk stops at the
        /// root and returns Guid.Empty when no parent matches.
        /// </summary>
        public static Guid GetParentObjectGuid(IMetaObjectStub childMo, Type objectType, string objectName)
        {
            Guid parentGuid = Guid.Empty;

            if (childMo.ParentObjectGuid == Guid.Empty)
            {
                return parentGuid;
            }

            IMetaObjectStub parentMoStub = SystemInstances.ObjectMgr.GetMetaObjectStub(childMo.ProjectHandle, childMo.ParentObjectGuid);
            // The same first-type-match rule applies: a name mismatch here ends the walk with
            // Guid.Empty.
            if (objectType.IsAssignableFrom(parentMoStub.ObjectType))
            {
                if (objectName == null)
                {
                    parentGuid = parentMoStub.ObjectGuid;
                }
                else
                {
                    if (parentMoStub.Name.ToLowerInvariant() == objectName.ToLowerInvariant())
                    {
                        parentGuid = parentMoStub.ObjectGuid;
                    }
                }
            }
            else
            {
                parentGuid = GetParentObjectGuid(parentMoStub, objectType, objectName);
            }

            return parentGuid;
        }

        /// <summary>
        /// find the first child where the objectType of the child metaObject is equal or derrived objectType
        /// </summary>
        /// <param name="parentMo">the meta object that shall get return its child</param>
        /// <param name="objectType">the base class that the child shall fulfilled</param>
        /// <param name="objectName">the name that the child shall have, null if not important</param>
        /// <returns>the guid of the child object that matches the requirements or Guid.Empty</returns>
        public static Guid GetChildObjectGuid(IMetaObjectStub parentMo, Type objectType, string objectName)
        {
            Guid parentMetaObjectGuid = Guid.Empty;

            foreach (Guid childGuid in parentMo.SubObjectGuids)
            {
                // Once a GUID is found, whether directly or from a subtree, this guard turns the
                // remaining iterations into no-ops. Only the named match below leaves the loop
                // early with break.
                if (parentMetaObjectGuid == Guid.Empty)
                {
                    IMetaObjectStub child = SystemInstances.ObjectMgr.GetMetaObjectStub(parentMo.ProjectHandle, childGuid);
                    if (objectType.IsAssignableFrom(child.ObjectType))
                    {
                        if (objectName == null)
                        {
                            parentMetaObjectGuid = child.ObjectGuid;
                        }
                        else
                        {
                            if (child.Name.ToLowerInvariant() == objectName.ToLowerInvariant())
                            {
                                parentMetaObjectGuid = child.ObjectGuid;
                                break;
                            }
                        }
                    }
                    else
                    {
                        parentMetaObjectGuid = GetChildObjectGuid(child, objectType, objectName);
                    }
                }
            }
            return parentMetaObjectGuid;
        }

        /// <summary>
        /// Matches on type alone and takes the first such descendant.
        /// </summary>
        public static Guid GetChildObjectGuid(IMetaObjectStub parentMo, Type objectType)
        {
            return GetChildObjectGuid(parentMo, objectType, null);
        }

        /// <summary>
        /// Returns the device's drive customization stub, creating the object first if the device
        /// has none. The result is null if it still cannot be found after that.
        /// </summary>
        internal static IMetaObjectStub GetDriveCustomizationFromPDQ(int projectHandle, Guid deviceGuid)
        {
            IMetaObjectStub deviceStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, deviceGuid);
            Guid customizationGuid = GetChildObjectGuid(deviceStub, typeof(IDriveCustomization));
            if (customizationGuid == Guid.Empty)
            {
                IObjectFactoryManager objectFactoryMgr = SystemInstances.ObjectMgr.ObjectFactoryManager;
                IObjectFactory3 peerFactory = objectFactoryMgr.GetFactory(GUID_DRIVECUSTOMIZATION_FACTORY) as IObjectFactory3;
                IObject newObject = peerFactory.Create();
                Guid objectGuid = Guid.NewGuid();
                // The device must have an application object that is also an
                // IOnlineApplicationObject, since the cast result is used without a null check.
                // The new object is added under that application's ApplicationGuid.
                Guid applicationGuid = ((IOnlineApplicationObject)GetApplicationObjectForDevice(projectHandle, deviceGuid)).ApplicationGuid;
                SystemInstances.ObjectMgr.AddObject(projectHandle, applicationGuid, objectGuid, newObject, "DriveCustomization", -1);
                // The factory is told about the new object only after AddObject has registered it
                // under objectGuid.
                peerFactory.ObjectCreated(projectHandle, objectGuid);
            }
            // The search runs again in both branches. For an existing customization it finds the
            // same GUID again. For a new one it finds the object only if it now lies under the
            // device's tree.
            customizationGuid = GetChildObjectGuid(deviceStub, typeof(IDriveCustomization));
            if (customizationGuid != Guid.Empty)
            {
                return SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, customizationGuid);
            }
            return null;
        }
    }
}
