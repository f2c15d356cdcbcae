using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Resolver update information.Two instances should be treated as equal if HashCode and Equals indicate and no Properties are null.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnConflictResolverUpdateInfo : ISvnConflictsInfo
	{
		/// <summary>
		/// Solvers that are no longer wit pending conflicts.
		/// </summary>
		IEnumerable<ISvnInfo2> VanishedConflicts
		{
			get;
		}

		/// <summary>
		/// Solvert that appeared due to new tree conflicts. Ignored by ISvnConflictHandler.GetAdditionalConflictSolvers.
		/// </summary>
		IEnumerable<ISvnInfo2> NewTreeConflicts
		{
			// Both new-conflict lists are ignored by GetAdditionalConflictSolvers.
			get;
		}

		/// <summary>
		/// Solvert that appeared due to new non-tree conflicts. Ignored by ISvnConflictHandler.GetAdditionalConflictSolvers.
		/// </summary>
		IEnumerable<ISvnInfo2> NewSimpleConflicts
		{
			get;
		}
	}
}
