// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectMgrHelper
    {
        /// <summary>The first object of the project of kind T that the filter (when given) accepts; null when none.</summary>
        public static T FindObject<T>(int projectHandle, Func<T, bool> filter) where T : class
        {
            foreach (var objectGuid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                if (SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid)?.Object is T found && (filter == null || filter(found)))
                {
                    return found;
                }
            }

            return null;
        }
    }
}
