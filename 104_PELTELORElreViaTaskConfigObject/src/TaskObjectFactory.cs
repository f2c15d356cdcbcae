/*
 * Describes how task objects are made. The factory reports the type, names and icon, and creates a
 * bare TaskObject, ignoring any batch arguments. Once the object manager has placed the new task,
 * ObjectCreated reads the parent task configuration and copies that target's defaults into the
 * task. The task is held for modification only between GetObjectToModify and SetObject.
 * AcceptsParentObject limits where tasks may be created.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>Creates the tasks of a task configuration, with the defaults of its target.</summary>
    [TypeGuid("{85CD3739-6B96-4871-BAD5-757FD18A5605}")]
    public class TaskObjectFactory : IObjectFactory
    {
        public Type ObjectType
        {
            get { return typeof(TaskObject); }
        }

        public Type[] EmbeddedObjectTypes
        {
            // No embedded types: callers receive null, not an empty array.
            get { return null; }
        }

        public Guid Namespace
        {
            get { return TaskObject.NamespaceGuid; }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskObjectName"); }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskObjectDescription"); }
        }

        public string ObjectBaseName
        {
            get { return "Task"; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigObject.Resources.Task.ico"); }
        }

        public Icon LargeIcon
        {
            // Goes through the SmallIcon getter, so both sizes request the same icon resource.
            get { return SmallIcon; }
        }

        public Control WizardPage
        {
            get { return null; }
        }

        public Control ObjectNameControl
        {
            get { return null; }
        }

        public IObject Create()
        {
            return new TaskObject();
        }

        public IObject Create(string[] stBatchArguments)
        {
            // The batch arguments are not read, so a batch-created task is the same bare task.
            return Create();
        }

        /// <summary>
        /// The new task takes the priority, cycle time and watchdog its target gives new tasks; a
        /// target without cyclic tasks makes it a free-wheeling one.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidNewObj)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidNewObj);
            // The parent is found through the meta object stub of the new task and is only read,
            // to reach its target settings.
            TaskConfigObject tco = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mos.ParentObjectGuid).Object as TaskConfigObject;
            // If the parent is not a TaskConfigObject, the task keeps its constructor values and
            // nothing is taken for modification.
            if (tco == null)
                return;
            ITargetSettings ts = tco.TargetSettings;
            NewTargetTaskInfo info = tco.SetTargetTaskInfo();
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidNewObj);
            // The finally block hands the object back with SetObject even when one of the
            // assignments throws.
            try
            {
                TaskObject task = (TaskObject)mo.Object;
                // Priority is stored as text: a default priority of 1 becomes "1".
                task.Priority = info.DefaultTaskPriority.ToString();
                task.Interval = info.CycleTimeDefault;
                // The kind changes only for a target that allows free-wheeling but no interval;
                // the interval is still copied in that case.
                if (!info.SupportInterval && info.SupportFreewheeling)
                    task.KindOf = KindOfTask.Freewheeling;
                task.Watchdog.Enabled = LocalTargetSettings.WatchdogEnabled.GetBoolValue(ts);
                task.Watchdog.Time = LocalTargetSettings.DefaultWatchdogTime.GetStringValue(ts);
                task.Watchdog.Sensitivity = LocalTargetSettings.DefaultWatchdogSensitivity.GetStringValue(ts);
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(mo, true, null);
            }
        }

        /// <summary>
        /// ObjectCreated needs the concrete TaskConfigObject, so a parent that only implements the
        /// interface accepts the task but skips the defaults.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is ITaskConfigObject;
        }
    }
}
