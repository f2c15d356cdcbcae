using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Notifies about verification conflicts: parent child relationship is not satisfied.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnSelectionRecursionConflictEventArgs : HandledCancelEventArgs
	{
		private readonly ISvnObjectInfo _requiresRecursion;
		private readonly ISvnObjectInfo _preventsRecursion;

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		public SvnSelectionRecursionConflictEventArgs(ISvnObjectInfo requiresRecursion, ISvnObjectInfo preventsRecursion)
		{
			// Both objects are stored as given with no null checks. Handled and Cancel come from
			// HandledCancelEventArgs and start out false.
			_requiresRecursion = requiresRecursion;
			_preventsRecursion = preventsRecursion;
		}

		/// <summary>
		/// Object that requires recursive processing
		/// </summary>
		public ISvnObjectInfo ObjectRequiringRecursiveProcessing
		{
			get { return _requiresRecursion; }
		}

		/// <summary>
		/// object that prevents recursive processing
		/// </summary>
		public ISvnObjectInfo ObjectPreventingRecursiveProcessing
		{
			get { return _preventsRecursion; }
		}
	}
}
