/*
 * Hands out ITaskWrapper instances through one shared factory object, picking TaskObjectWrapper or
 * TaskDescriptionWrapper by the overload that matches the argument type.
 */
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common.Task
{
    internal sealed class TaskWrapperFactory
    {
        private static TaskWrapperFactory s_Instance;
		
        /// <summary>
        /// The instance is created on first access and reused afterwards; nothing else is created
        /// lazily.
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
		
		internal ITaskWrapper CreateInstance(ITaskObject taskObject)
		{
		    return new TaskObjectWrapper(taskObject);
		}
		
		internal ITaskWrapper CreateInstance(ITaskDescription taskDescription)
		{
		    return new TaskDescriptionWrapper(taskDescription);
		}
    }
}
