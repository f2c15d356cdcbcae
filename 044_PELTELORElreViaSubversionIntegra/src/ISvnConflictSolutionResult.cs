namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Specifies the result of %ISvnConflictSolver.Execute
	/// </summary>
	public enum ISvnConflictSolutionResult
	{
		/// <summary>
		/// All conflicts in Scope where solved.
		/// Any other solvers that were rendered obsolete through changes in the items solved by this solver are indicated
		/// in SolversObsoletedBy.
		/// </summary>
		[global::PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
		Solved = 1,

		/// <summary>
		/// Neither the conflicts nor any of SolversObsoletedBy were solved.
		/// </summary>
		[global::PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
		Nothing = 2,

		/// <summary>
		/// The solver only succeeded for same conflicts of Scope.
		/// All successfull conflicts are indicated in Conflicts, any other solvers that were rendered obsolete are indicated
		/// in SolversObsoletedBy.
		/// </summary>
		[global::PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute()]
		Partial = 3
	}
}
