using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>Refuses a change to a project or object while a diff view compares it.</summary>
	public class CannotModifyWhileComparingException : Exception
	{
		public CannotModifyWhileComparingException(string message) : base(message) { }
	}
}
