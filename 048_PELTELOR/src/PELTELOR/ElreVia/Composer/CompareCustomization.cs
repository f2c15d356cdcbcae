/*
 * Defines two task-reference value types. One wraps a standard task enum value and the other wraps
 * a custom task name, and each overrides equality and hashing so references can be compared or
 * used as keys. Standard references match any IModuleTaskRefStandard with the same Task, while
 * custom references compare their names through GenH.StrEqCI.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compare;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.PlugInExtension;

namespace PELTELOR.ElreVia.Composer
{
	internal class TaskRefStandard : IModuleTaskRefStandard
	{
		#region Members

		private EStandardTask m_task;

		#endregion

		#region Construction

		public TaskRefStandard(EStandardTask task)
		{
			m_task = task;
		}

		#endregion

		#region Object

		public override bool Equals(object obj)
		{
			// Any implementation of the interface is accepted, not only this class, so a reference
			// built elsewhere with the same Task compares equal.
			IModuleTaskRefStandard other = obj as IModuleTaskRefStandard;
			return other != null && other.Task == Task;
		}

		public override int GetHashCode()
		{
			return Task.GetHashCode();
		}

		#endregion

		#region Properties

		public EStandardTask Task
		{
			get { return m_task; }
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			return "Standard_Task : " + Task.ToString();
		}

		#endregion
	}

	internal class TaskRefCustom : IModuleTaskRefCustom
	{
		#region Members

		private string m_taskName;

		#endregion

		#region Construction

		public TaskRefCustom(string stTaskName)
		{
			// Null and empty names throw, so TaskName is set and non-empty once construction
			// succeeds, and GetHashCode can hash it.
			if (string.IsNullOrEmpty(stTaskName))
			{
				throw new ArgumentException("taskName");
			}
			m_taskName = stTaskName;
		}

		#endregion

		#region Object

		public override bool Equals(object obj)
		{
			IModuleTaskRefCustom other = obj as IModuleTaskRefCustom;
			// Equal references must hash alike, so this comparison and the invariant-culture,
			// case-insensitive hash below have to agree for hashed collections to work.
			return other != null && GenH.StrEqCI(other.TaskName, TaskName);
		}

		/// <summary>
		/// The hash is taken from the name ignoring case, so two names differing only in case hash
		/// alike, matching Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(TaskName);
		}

		#endregion

		#region Properties

		public string TaskName
		{
			get { return m_taskName; }
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			return "Custom_Task : " + TaskName;
		}

		#endregion
	}

}
