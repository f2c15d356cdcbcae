using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Detailed status info
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnCachedStatus
	{
		/// <summary>
		/// The status of the file itself.
		/// </summary>
		SvnStatus FileStatus
		{
			// FileStatus, DirectoryStatus and Flags are read-only snapshots to the consumer.
			get;
		}

		/// <summary>
		/// The status of the file itself ignoring conflicts.
		/// Aff. content, props and tree conflicts.
		/// </summary>
		SvnStatus DirectoryStatus
		{
			get;
		}

		/// <summary>
		/// Additional informtation.
		/// </summary>
		SvnStatusFlags Flags
		{
			get;
		}
	}
}
