/*
 * Decides whether a cam object may be created below a given parent, or at top level when the
 * parent is null.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CAMObject
{
    [TypeGuid("{8E1732EB-19E7-4EDC-86BC-027A33D94AE4}")]
    [SystemInterface("PELTELOR.ElreVia.CAMObject.ICAMObjectPermission")]
    public class CAMObjectPermissionSM : ICAMObjectPermission
    {
        // Create only in libraries or below applications of motion controllers
        public bool AllowCreationBelow(IObject parentObj)
        {
            // A null parent means top level, allowed only when the primary project's path ends
            // with "library" in any letter case, such as "C:/Work/MyLIBRARY".
            if (parentObj == null)
            {
                var prj = APEnvironment.Engine.Projects.PrimaryProject;
                return prj != null && prj.Path.EndsWith("library", StringComparison.InvariantCultureIgnoreCase);
            }
            else
            {
                var parentDev = Common.FindDeviceObject(parentObj);
                var typePoUnit = typeof(IApplicationObject).FullName;
                // All three must hold: a device object is found at or above the parent, the parent
                // implements IApplicationObject, and that device has the motion device type.
                return parentDev != null && parentObj.CheckImplementsInterface(typePoUnit) && Common.IsMotionDevice(parentDev);
            }
        }
    }
}
