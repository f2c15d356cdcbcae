using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common.Task
{
    /// <summary>
    /// Implementation of <see cref="ITaskWrapper"/> upon a <see cref="ITaskObject"/>.
    /// </summary>
    internal sealed class TaskObjectWrapper : ITaskWrapper
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="taskObject">
        /// The task object.
        /// </param>
        internal TaskObjectWrapper(ITaskObject taskObject)
        {
            _taskObject = taskObject;
        }


        #region ITaskWrapper members


        /// <summary>
        /// Gets the name fo the task.
        /// </summary>        
        public string Name
        {
            // Reading the name goes through the meta object without a null check, so callers
            // should test Valid first; otherwise a missing meta object throws here.
            get { return _taskObject.MetaObject.Name; }
        }


        /// <summary>
        /// Determines the task interval in microseconds.
        /// </summary>
        /// <param name="iProjectHandle">
        /// The project handle.
        /// </param>
        /// <param name="gdApplication">
        /// Guid of the application the task belongs to.
        /// </param>
        /// <returns>
        /// The task interval in microseconds.
        /// </returns>
        public ulong? GetTaskCycleTimeMicros(int iProjectHandle, Guid gdApplication)
        {
            // The cycle time is nullable, so a task whose interval cannot be determined yields
            // null rather than zero.
            return APEnvironment.TraceConfigurationUtilities.TaskCycleTimeMicros2(iProjectHandle, gdApplication, Name, _taskObject);
        }


        /// <summary>
        /// Determines whether the task wrapper is valid.
        /// </summary>
        public bool Valid
        {
            // A wrapper is valid only while its task object still has a meta object; Name and
            // GetTaskCycleTimeMicros both depend on it.
            get { return null != _taskObject.MetaObject; }
        }


        #endregion


        #region Non-public members


        private ITaskObject _taskObject;


        #endregion

    }
}
