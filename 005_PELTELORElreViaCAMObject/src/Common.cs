/*
 * Helper routines for cam objects. They cover placement checks that ask every registered
 * permission, a device lookup that walks up the object tree, a motion-device test by device type,
 * and name checks for identifiers and ASCII text. CAMObjectPermissionSM relies on FindDeviceObject
 * and IsMotionDevice.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Device;
using System.Linq;

namespace PELTELOR.ElreVia.CAMObject
{
	internal static class Common
    {

        /// <summary>
        /// Device type number that IsMotionDevice compares against.
        /// </summary>
        private const int MOTION_DEVICE_TYPE = 4102;

        public static bool AcceptsChildObject(Type childObjectType)
        {
            return true;
        }

		public static bool AcceptsParentObject(IObject parentObj)
		{
		    // True as soon as one permission allows the parent; with no permissions at all, Any
		    // yields false and the parent is refused.
		    return APEnvironment.CreateCAMObjectPermissions()
                .Any(p => p.AllowCreationBelow(parentObj));
		}
		
		internal static bool IsMotionDevice(IDeviceObject devObj)
        {
            System.Diagnostics.Debug.Assert(devObj != null);
            // Reads DeviceIdentificationNoSimulation when the device implements IDeviceObject5,
            // otherwise DeviceIdentification.
            IDeviceObject5 devObj5 = devObj as IDeviceObject5;
            IDeviceIdentification devIdent = devObj5 != null ? devObj5.DeviceIdentificationNoSimulation : devObj.DeviceIdentification;
            return devIdent.Type == MOTION_DEVICE_TYPE;

        }

        public static bool AcceptsTopLevel(int nProjectHandle)
        {
            // An unknown handle gives no project and so returns false.
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            if (project == null)
                return false;
            return project.Path.EndsWith("library", StringComparison.OrdinalIgnoreCase);
        }        

        public static IDeviceObject FindDeviceObject(IObject obj)
        {
            if (obj == null)
                return null;
            var metaObj = obj.MetaObject;
            return (IDeviceObject)FindParentObjectOfType(typeof(IDeviceObject),
                metaObj.ProjectHandle,
                metaObj.ObjectGuid);
        }

        /// <summary>
        /// Recursive walk upward that starts with gdObj itself and returns the first object whose
        /// type implements t. The object is read only on a match, and reaching Guid.Empty as the
        /// parent guid ends the walk with null.
        /// </summary>
        public static IObject FindParentObjectOfType(Type t,
            int nProjHandle, Guid gdObj)
        {
            if (gdObj == Guid.Empty)
                return null;
            var objstub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, gdObj);
            if (objstub.ObjectType.CheckImplementsInterface(t.FullName))
            {
                return APEnvironment.ObjectMgr.GetObjectToRead(nProjHandle, gdObj).Object;
            }
            else
            {
                return FindParentObjectOfType(t, nProjHandle, objstub.ParentObjectGuid);
            }
        }

        public static bool CheckIdentifier(string stName)
        {
            // The scanner is built over the whole candidate name.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true);
            System.Diagnostics.Debug.Assert(scanner != null);
            IToken token;
            // Counts as valid only when the scanner matches an identifier token, that is, when
            // Match returns more than zero.
            return scanner.Match(TokenType.Identifier, true, out token) > 0;
        }

        public static bool IsASCII(string st)
        {
            // Any non-ASCII character takes two or more UTF-8 bytes, so the counts agree only for
            // pure ASCII: "ab" gives 2 and 2, while "aé" gives 3 against 2.
            return System.Text.Encoding.UTF8.GetByteCount(st) == st.Length;
        }
    }
}
