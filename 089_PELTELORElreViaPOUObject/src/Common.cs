using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CSourceCodeObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>
    /// Common methods used by all POU-types.
    /// </summary>
    abstract class Common
    {
        public static bool AcceptsChildObject(Type childObjectType)
        {
            return true;
        }

        public static bool CheckPouAcceptsParentObject(IObject parentObject)
        {
            // Only applications can hold check functions; every other parent is refused.
            var application = parentObject as PELTELOR.ElreVia.ApplicationObject.IApplicationObject;
            if (application != null)
            {
                Guid deviceGuid = application.DeviceGuid;
                // An application without a device, or one whose device cannot be read as a device
                // object, accepts check functions by default.
                if (deviceGuid != Guid.Empty)
                {
                    var device = APEnvironment.ObjectMgr.GetObjectToRead(parentObject.MetaObject.ProjectHandle, deviceGuid).Object as IDeviceObject;
                    if (device != null)
                    {
                        IDeviceIdentification id = device.DeviceIdentification;
                        var target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(id);
                        // With a device, the target setting alone decides whether user check
                        // functions are supported.
                        var setting = LocalTargetSettings.SupportUserCheckFunctions.GetBoolValue(target);
                        return setting;
                    }
                }
            }
            return application != null;
        }

        public static bool CheckPackModeNon8(IMetaObjectStub mos)
        {
            if (mos != null)
            {
                Guid deviceGuid = Guid.Empty;
                IMetaObjectStub mo = mos;
                // Walks up the parents to the first device; if no device is found the walk ends at
                // the root and the result is false.
                while (mo.ParentObjectGuid != Guid.Empty)
                {
                    mo = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid);
                    Debug.Assert(mos != null);
                    if (typeof(IDeviceObject).IsAssignableFrom(mo.ObjectType) && deviceGuid == Guid.Empty)
                    {
                        deviceGuid = mo.ObjectGuid;
                        break;
                    }
                }

                if (deviceGuid != Guid.Empty)
                {
                    var device = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, deviceGuid).Object as IDeviceObject;
                    if (device != null)
                    {
                        IDeviceIdentification id = device.DeviceIdentification;
                        var target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(id);
                        var setting = LocalTargetSettings.PackMode.GetIntValue(target);
                        // Returns true for every pack mode other than 8, including targets whose
                        // settings give some other default.
                        return setting != 8;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Test if <paramref name="parentObject"/> accepts this kind of object as a child.
        /// </summary>
        /// <param name="parentObject">The parent object to be checked.</param>
        /// <returns>
        /// <c>true</c> if the parent accepts this object as a child; otherwise, <c>false</c>.
        /// </returns>
        /// <overloads>
        /// <summary>
        ///   Test containment rules.
        /// </summary>
        /// </overloads>
        /// <remarks>
        ///   Overloading this method can be used to declare containment rule
        ///   restrictions.
        /// </remarks>
        public static bool AcceptsParentObject(IObject parentObject)
        {
            // A null parent means a top-level placement, which is allowed.
            if (parentObject != null)
            {
                // The interface is matched by full name through reflection, not by a type test.
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).FullName))
                        return true;
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.CSourceCodeObject.ICSourceComponentObject).FullName))
                        return true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called by AP to check the relationships between this object and already attached foreign objects.
        /// </summary>
        /// <param name="parentObject">
        ///  This object's new parent concerning the performed operation.
        /// </param>
        /// <param name="childObjects">
        ///  The array of this object's child objects concerning the performed operation.
        /// </param>
        /// <returns>
        ///  0 if this object is happy with it;
        ///  -1 if this object demands that the change operation is not performed.
        /// </returns>
        /// <remarks>
        ///  This method will be called before
        ///  - inserting a child object
        ///  - removing a child object
        ///  - moving a child object within this object
        ///  - moving a child object out of this object
        ///  - moving this object within the project structure
        ///  - deleting this object
        ///  - creating a child object
        ///  - creating this object
        /// </remarks>
        public static int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            //  Called by AP to check the relationships between this object and
            //  already attached foreign objects.

            //  This method will be called before
            //  - inserting a child object
            //  - removing a child object
            //  - moving a child object within this object
            //  - moving a child object out of this object
            //  - moving this object within the project structure
            //  - deleting this object
            //  - creating a child object
            //  - creating this object

            //  parentObject: This object's new parent concerning the performed operation.
            //  childObjects: The array of this object's child objects concerning the performed operation.
            //  Return:       0 if this object is happy with it.
            //                -1 if this object demands that the change operation is not performed.

            if (parentObject != null)
            {
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).FullName))
                {
                    return 0;
                }
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject).FullName))
                {
                    return 0;
                }
                if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(PELTELOR.ElreVia.CSourceCodeObject.ICSourceComponentObject).FullName))
                {
                    return 0;
                }
            }
            else
            {
                // A null parent is accepted, as in AcceptsParentObject; unlike that method, a PLC
                // logic parent is also allowed here.
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Retrieves the type guid of an object that represents a public component (special
        /// interface factory, special property factory, ...).
        /// </summary>
        /// <param name="obj">an object that represents a public component</param>
        /// <returns>the type guid of obj</returns>
        public static Guid TypeGuidFromPublicObject(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            object[] atts = obj.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
            // Only the first TypeGuid attribute declared directly on the type counts; inherited
            // attributes are ignored.
            if (atts.Length == 0)
            {
                throw new ArgumentException("obj is no public type because there is no typeguid attribute", "obj");
            }
            return ((TypeGuidAttribute)atts[0]).Guid;
        }
    }
}
