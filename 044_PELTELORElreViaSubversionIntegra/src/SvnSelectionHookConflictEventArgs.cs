using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Notifies about conflicts with a selection verification hook.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnSelectionHookConflictEventArgs : HandledCancelEventArgs
	{
		private readonly SvnSelectionVerificationAction _action;
		private readonly ISvnObjectId _conflictingCandidate;
		private readonly string _stRequiringReason;
		private readonly ISvnObjectId _requiresSelection;
		private readonly string _stPreventingReason;
		private readonly ISvnObjectId _preventsSelection;

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		public SvnSelectionHookConflictEventArgs(
			SvnSelectionVerificationAction action,
			ISvnObjectId conflictingCandidate,
			string stRequiringReason,
			ISvnObjectId requiresSelection,
			string stPreventsReason,
			ISvnObjectId preventsSelection
			)
		{
			// All six values are stored as given with no null or consistency checks, so either
			// reason may be null.
			_action = action;
			_conflictingCandidate = conflictingCandidate;
			_stRequiringReason = stRequiringReason;
			_requiresSelection = requiresSelection;
			_stPreventingReason = stPreventsReason;
			_preventsSelection = preventsSelection;
		}

		/// <summary>
		/// The action that shall be enabled but cannot be enabled.
		/// </summary>
		public SvnSelectionVerificationAction Action
		{
			get { return _action; }
		}

		/// <summary>
		/// The object that shall be enabled for the action but that can't be enabled
		/// </summary>
		public ISvnObjectId ConflictingCandidate
		{
			get { return _conflictingCandidate; }
		}

		/// <summary>
		/// The (implementation specific) reason why ConflictingCandidate shall be enabled
		/// </summary>
		public string RequiringReason
		{
			get { return _stRequiringReason; }
		}

		/// <summary>
		/// The object that shall also be enabled for Action.
		/// </summary>
		public ISvnObjectId ObjectRequiringSelection
		{
			get { return _requiresSelection; }
		}

		/// <summary>
		/// The (implementation specific) reason why ConflictingCandidate shall not be enabled.
		/// </summary>
		public string PreventingReasion
		{
			// The property name is spelled "Reasion" and is part of the released surface. Renaming
			// it would break callers compiled against it.
			get { return _stPreventingReason; }
		}

		/// <summary>
		/// The object that shall be disabled for Action.
		/// </summary>
		public ISvnObjectId ObjectPreventingSelection
		{
			get { return _preventsSelection; }
		}
	}
}
