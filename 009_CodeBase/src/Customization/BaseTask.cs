using CodeBase.Customization.Serializable;
using PELTELOR.ElreVia.TaskConfig;

namespace CodeBase.Customization
{
    /// <summary>
    /// The settings shared by the task and the regular expression elements in OEM.
    /// </summary>
    public class BaseTask
    {
        private readonly OemBaseTask _task;

        internal BaseTask(OemBaseTask task)
        {
            _task = task;
        }

        /// <summary>
        /// Gets the internal task name.
        /// </summary>
        public string TaskName
        {
            get { return _task.TaskName; }
        }

        /// <summary>
        /// Gets the name of the program.
        /// </summary>
        public string ProgramName
        {
            get { return _task.ProgramName; }
        }

        public ITaskValue<string> Priority
        {
            get { return new StringTaskValue(_task.Priority); }
        }

        public ITaskValue<KindOfTask> KindOfTask
        {
            get { return new TaskType(_task.KindOfTask); }
        }

        public ITaskValue<string> Interval
        {
            get { return new StringTaskValue(_task.Interval); }
        }

        public ITaskValue<string> ExternalEvent
        {
            get { return new StringTaskValue(_task.ExternalEvent); }
        }

        public ITaskValue<string> WatchdogEnable
        {
            get { return new StringTaskValue(_task.WatchdogEnable); }
        }

        public ITaskValue<string> WatchdogTime
        {
            get { return new StringTaskValue(_task.WatchdogTime); }
        }

        public ITaskValue<string> WatchdogSensitivity
        {
            get { return new StringTaskValue(_task.WatchdogSensitivity); }
        }

        /// <summary>
        /// Gets a value indicating whether the task takes only one pou; false when not set.
        /// </summary>
        public bool OnlyOnePou
        {
            get { return _task.OnlyOnePou ?? false; }
        }
    }
}
