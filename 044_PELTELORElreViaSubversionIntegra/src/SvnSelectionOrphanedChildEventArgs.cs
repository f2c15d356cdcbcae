using PELTELOR.ElreVia.Core.Objects;
using System.ComponentModel;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Indicates the an object is getting orphaned by a delete action
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnSelectionOrphanedChildEventArgs : HandledEventArgs
	{
		private readonly ISvnObjectInfo _orphanedChild;

		/// <summary>
		/// Creates a new instance
		/// </summary>
		/// <param name="orphanedChild">the object that would be orphaned</param>
		public SvnSelectionOrphanedChildEventArgs(ISvnObjectInfo orphanedChild)
		{
			// Stored as given. Handled starts false, as HandledEventArgs sets it.
			_orphanedChild = orphanedChild;
		}

		/// <summary>
		/// The orphaned object
		/// </summary>
		public ISvnObjectInfo OrphanedChild
		{
			get { return _orphanedChild; }
		}
	}
}
