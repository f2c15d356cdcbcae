/*
 * Adapts a task object to ITaskWrapper. Its name and validity come from the object's meta object.
 * The cycle time is looked up through the trace configuration utilities, using the project handle
 * and application the caller passes in.
 */
namespace PELTELOR.ElreVia.Trace.Configuration.Common.Task
{
    using System;
    using System.Diagnostics;
    using Online = PELTELOR.ElreVia.Core.Online;
    using Objects = PELTELOR.ElreVia.Trace.Configuration.Objects;
    using DeviceObject = PELTELOR.ElreVia.DeviceObject;
    using TaskConfig = PELTELOR.ElreVia.TaskConfig;
    using TraceObject = PELTELOR.ElreVia.TraceObject;
    using IECTextEditor = PELTELOR.ElreVia.IECTextEditor;
    using InputAssistant = PELTELOR.ElreVia.InputAssistant;
    using System.Windows.Forms;

    /// <summary>
    /// This ITaskObject adapter wraps the (new) task objects we have in case of application trace.
    /// </summary>
    internal sealed class TaskObjectWrapper : ITaskWrapper
    {
        TaskConfig.ITaskObject _taskObject;

        internal TaskObjectWrapper(TaskConfig.ITaskObject taskObject)
        {
            _taskObject = taskObject;
        }

        #region ITaskWrapper Members

        public string Name
        {
            get 
            {
                // Reads through MetaObject on every call; if MetaObject is null this dereference
                // throws, and Valid reports exactly that case.
                return _taskObject.MetaObject.Name; 
            }
        }

        public ulong? GetTaskCycleTimeMicros(int iProjectHandle, Guid gdApplication)
        {
            // Passes both the task name and the object itself; the lookup may return null.
            return APEnvironment.TraceConfigurationUtilities.TaskCycleTimeMicros2(iProjectHandle, gdApplication,
                Name, _taskObject);
        }

        public bool Valid
        {
            get 
            { 
                return null != _taskObject.MetaObject; 
            }
        }
        #endregion
    }
}
