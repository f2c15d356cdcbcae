using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>
    /// Helpers of the task configuration that need the project around an object.
    /// </summary>
    internal static class Common
    {
        /// <summary>
        /// A task has a known interval when the runtime calls it in fixed cycles: a cyclic task, or
        /// an external event task on a target that gives external events a cycle time.
        /// </summary>
        public static bool HasKnownInterval(TaskConfigObject tco, ITaskObject task)
        {
            if (task.KindOf == KindOfTask.Cyclic)
                return true;
            return task.KindOf == KindOfTask.External && tco.SetTargetTaskInfo().bExternalEventCycleTime;
        }

        /// <summary>
        /// The application above the object in the primary project; null when the object is not
        /// below an application.
        /// </summary>
        public static IApplicationObject FindApplicationObject(Guid objectGuid)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            return project == null ? null : FindApplicationObject(project.Handle, objectGuid);
        }

        public static IApplicationObject FindApplicationObject(int nProjectHandle, Guid objectGuid)
        {
            Guid guid = objectGuid;
            while (guid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object as IApplicationObject;
                guid = mos.ParentObjectGuid;
            }
            return null;
        }
    }
}
