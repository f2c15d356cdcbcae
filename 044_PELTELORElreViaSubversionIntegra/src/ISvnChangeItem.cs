using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Information about a repositoy items involved in some operation.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnChangeItem
	{
		/// <summary>
		/// The item's path relative to the selected URL of the log operation
		/// </summary>
		string Path
		{
			get;
		}

		/// <summary>
		/// The absolute path of the item without peg revisions or operative revisions.
		/// </summary>
		Uri RepositoryPath
		{
			get;
		}

		/// <summary>
		/// What happened here?
		/// </summary>
		SvnChangeAction Action
		{
			get;
		}

		/// <summary>
		/// CopyFromPath+CopyFromRevision indicate where the item was copied from.
		/// </summary>
		string CopyFromPath
		{
			get;
		}

		/// <summary>
		/// Revision ofg CopyFromPath
		/// Must be >=0.
		/// </summary>
		long CopyFromRevision
		{
			// The documented range is zero or more. Read it together with CopyFromPath.
			get;
		}
	}
}
