using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// An item involved in as %ISvnConflictSolver.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnConflictSolutionScopeItem : IEquatable<ISvnConflictSolutionScopeItem>
	{
		/// <summary>
		/// The subject operted on.
		/// </summary>
		ISvnInfo2 Subject
		{
			get;
		}

		/// <summary>
		/// The conflict.
		/// </summary>
		ISvnConflictData Conflict
		{
			get;
		}
	}
}
