namespace PELTELOR.ElreVia.Trace.Configuration.Common.Task
{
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
    /// This is the factory for creating adapters that wrap the tasks object in case of application
    /// trace, and static names (strings) in case of device trace.
    /// </summary>
    internal sealed class TaskWrapperFactory
    {
        private static TaskWrapperFactory s_Instance;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        internal static TaskWrapperFactory Instance
        {
            get
            {
                if (null == s_Instance)
                {
                    s_Instance = new TaskWrapperFactory();
                }
                return s_Instance;
            }
        }

        private TaskWrapperFactory()
        {

        }

        /// <summary>
        /// The two overloads choose the wrapper type from the argument type. A literal null does
        /// not compile here because it matches both overloads.
        /// </summary>
        internal ITaskWrapper CreateInstance(TaskConfig.ITaskObject taskObject)
        {
            return new TaskObjectWrapper(taskObject);
        }

        internal ITaskWrapper CreateInstance(string stSystemTask)
        {
            return new SystemTasktWrapper(stSystemTask);
        }
    }
}
