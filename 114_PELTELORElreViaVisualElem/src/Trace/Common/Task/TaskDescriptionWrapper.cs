/*
 * Adapts a data-source task description to ITaskWrapper, passing its name and cycle time straight
 * through and always reporting itself as valid.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common.Task
{
    internal sealed class TaskDescriptionWrapper : ITaskWrapper
    {
        private ITaskDescription _taskDescription;
        
        internal TaskDescriptionWrapper(ITaskDescription taskDescription)
        {
            this._taskDescription = taskDescription;
        }

        public string Name
        {
            get { return this._taskDescription.Name; }
        }

        /// <summary>
        /// The project handle and application arguments are not used; the value comes only from the
        /// wrapped description and may be null.
        /// </summary>
        public UInt64? GetTaskCycleTimeMicros(Int32 iProjectHandle, Guid gdApplication)
        {
            return this._taskDescription.TaskCycleTimeMicros;
        }
        
        public Boolean Valid
        {
            get
            {
                return true;
            }
        }
    }
}
