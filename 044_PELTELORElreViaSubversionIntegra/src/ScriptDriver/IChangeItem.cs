using System ;
using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	#region interface IChangeItem ***
	/// <summary>
	/// Represents a change item of a subversion log entry.
	/// </summary>
	[ReleasedInterface]
	public interface IChangeItem
	{
		string path { get; }
		Uri url { get; }
		SvnChangeAction action { get; }
		/// <summary>
		/// Both copy-source members are read-only, and the revision is a long like
		/// ILogInfo.revision.
		/// </summary>
		string copy_from_path { get; }
		long copy_from_revision { get; }
	}
	#endregion
}
