using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Data for events used to query the user what to do in a difficult conflict
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnConflictResolutionQueryEventArgs : EventArgs
	{
		private readonly ISvnConflictsInfo _info;
		private readonly ISvnConflictSolver _solver;
		private SvnConflictResolutionQueryResult _result;

		/// <summary>
		/// Creates a ew instance
		/// </summary>
		/// <param name="info">see Info</param>
		/// <param name="solver">see Solver</param>
		public SvnConflictResolutionQueryEventArgs(ISvnConflictsInfo info, ISvnConflictSolver solver)
		{
			// Both arguments are required, unlike most event data here, which stores nulls as
			// given.
			if (null == info)
				throw new ArgumentNullException("info");

			if (null == solver)
				throw new ArgumentNullException("solver");

			_info = info;
			_solver = solver;
			
		}


		/// <summary>Res alt of the query. Must be set
		/// </summary>
		public SvnConflictResolutionQueryResult Result
		{
			get
			{
				// Until a handler sets it, this returns the enum's default value, since the
				// constructor never assigns it.
				return _result;
			}
			set
			{
				// Enum.IsDefined rejects numbers cast to the enum that have no named member.
				// None is also refused, so handlers can only write a real decision.
				if (Enum.IsDefined(typeof(SvnConflictResolutionQueryResult), value) && value != SvnConflictResolutionQueryResult.None)
					_result = value;
				else
					throw new InvalidOperationException("Invalid conflict resolution query result " + value);				
			}
		}

		/// <summary>
		/// Info about the pending update.
		/// </summary>
		public ISvnConflictsInfo Info
		{
			get
			{
				return _info;
			}
		}

		/// <summary>
		/// Solver used to handle conflicts
		/// </summary>
		public ISvnConflictSolver Solver
		{
			get
			{
				return _solver;
			}
		}
	}
}
