/*
 * Refers to one of the standard tasks by its EStandardTask value and compares equal to any
 * IModuleTaskRefStandard holding the same value.
 */
using System;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Represents a reference to a standard task.
	/// </summary>
    internal class TaskRefStandard: IModuleTaskRefStandard
    {
        private EStandardTask m_task;

		/// <summary>
		/// Constructor.
		/// </summary>
        public TaskRefStandard(EStandardTask task)
        {
            m_task = task;
        }

        #region Object overrides

        public override bool Equals(object obj)
        {
            IModuleTaskRefStandard t = obj as IModuleTaskRefStandard;
            // Equality depends only on the enum value, so references made by other implementations
            // of the interface compare equal too.
            return t != null && t.Task == Task;
        }

        public override int GetHashCode()
        {
            // Uses the enum's hash, which matches the value-only equality above.
            return Task.GetHashCode();
        }

        #endregion

        #region IModuleTaskRefStandard Member

        public EStandardTask Task
        {
            get 
            {
                return m_task;
            }
        }

        #endregion

        #region Overridden members

	    ///<inheritdoc/>
        public override string ToString()
        {
            return "Standard_Task : " + Task;
        }

        #endregion
    }
}
