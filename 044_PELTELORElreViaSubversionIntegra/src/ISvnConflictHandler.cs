using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Used to disect conflicts and create conflict solvers.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnConflictHandler
	{
		/// <summary>
		/// Name for conflict items originating from this handler. Must be unique throughout available conflict solvers.
		/// </summary>
		string Name
		{
			// Must be unique among all handlers, because conflict items are told apart by it.
			get;
		}

		/// <summary>
		/// The conflicts in info.
		/// For solutioning e.g. ISvnConflictSolver.Scope may return null unless the last time of checking and the given time in this
		/// argument are equal.
		/// When callback is not null, Callback.DataUpdated must be called each time ISvnConflictSolver.Execute was called and the triggering implementation is about to return.
		/// When reporter is not null, it is invoked with conflict resolution messages.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="callback"></param>
		/// <param name="reporter"></param>
		IEnumerable<ISvnConflictSolver> GetConflictSolvers(ISvnConflictsInfo info, SvnConflictResolutionMode mode, IProgressCallback callback, ISvnReporter reporter);

		/// <summary>
		/// Returns new %ISvnConflictSolver instances or previouisly not provided solvers,
		/// that either were not in subject or weak_subject, or were scoped out due to
		/// potentially forthcoming work in subject or weak_subject performed by other
		/// solvers from the same resolver.
		/// If called, info.ResolverUpdateInfo must not specify null, nor must
		/// the properties contain null.
		/// scopedOutConflicts, compromisedSolvers, solversObsoletedBy and scopedOutSolvers are ignored.
		/// Resolution mode is recommended mode, may be overwritten by solver.
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		IEnumerable<ISvnConflictSolver> GetAdditionalConflictSolvers(ISvnConflictResolverUpdateInfo info, SvnConflictResolutionMode mode, IProgressCallback callback, ISvnReporter reporter);
	}
}
