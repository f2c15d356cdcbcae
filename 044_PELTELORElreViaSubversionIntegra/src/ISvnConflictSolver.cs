using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Attempts to solve conflicts.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnConflictSolver
	{
		/// <summary>
		/// the name ow thw iofflikt sovler
		/// </summary>
		string Name
		{
			get;
		}

		/// <summary>
		/// description of the conflict solver.
		/// </summary>
		string Description
		{
			get;
		}

		/// <summary>
		/// Get all items involved in a solver, null if the info pased at the last time of query is out of date.
		/// </summary>
		IEnumerable<ISvnConflictSolutionScopeItem> Scope
		{
			// Null signals stale info. Fetch solvers again instead of running Execute on a stale
			// scope.
			get;
		}

		/// <summary>
		/// What does the solved do.
		/// </summary>
		SvnConflictResolverType Type
		{
			get;
		}

		/// <summary>
		/// Attempts to solve items find in Scope. Partly solving items is valid.
		/// </summary>
		/// <returns></returns>
		ISvnConflictSolutionResult Execute();
		
		/// <summary>
		/// Return true if this resolver is rendered obsolete due to included conflicts no longer present.
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		bool IsObsoletedBy(ISvnConflictResolverUpdateInfo info);
	}
}
