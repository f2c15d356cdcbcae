/*
 * Refers to a custom task by a non-empty name, comparing equal to any IModuleTaskRefCustom whose
 * name matches without regard to case.
 */
using System;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Represents a reference to a custom task.
	/// </summary>
    internal class TaskRefCustom: IModuleTaskRefCustom
    {
        private string m_taskName;

		/// <summary>
		/// Constructor.
		/// </summary>
        public TaskRefCustom(string stTaskName)
        {
            // A null or empty name is rejected at construction, so TaskName is never empty
            // afterwards.
            if (string.IsNullOrEmpty(stTaskName))
                throw new ArgumentException("taskName");
            m_taskName = stTaskName;
        }

        #region Object overrides

        public override bool Equals(object obj)
        {
            IModuleTaskRefCustom t = obj as IModuleTaskRefCustom;
            // Accepts any IModuleTaskRefCustom, not only this class, and compares names
            // case-insensitively.
            return t != null && GenH.StrEqCI(t.TaskName, TaskName);
        }

        public override int GetHashCode()
        {
            // Equal objects need equal hashes, so this case-insensitive invariant comparer must
            // agree with the comparison that GenH.StrEqCI makes in Equals.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(TaskName);
        }
        #endregion

        #region IModuleTaskRefCustom Member

        public string TaskName
        {
            get
            {
                return m_taskName;
            }
        }

        #endregion

        #region Overridden members

	    ///<inheritdoc/>
        public override string ToString()
        {
            // Example: a task named Foo prints as "Custom_Task : Foo".
            return "Custom_Task : " + TaskName;
        }

        #endregion
    }
}
