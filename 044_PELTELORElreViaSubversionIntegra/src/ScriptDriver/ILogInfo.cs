/*
 * Read-only view of one log entry: URL, author, message, revision number and time, the changed
 * paths as IChangeItem objects, and a property dictionary.
 */
using System ;
using System.Collections.Generic ;
using PELTELOR.ElreVia.Core.Components ;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Represents a subversion log entry.
	/// </summary>
	[ReleasedInterface]
	public interface ILogInfo
	{
		Uri url { get; }
		string author { get; }
		string message { get; }
		long revision { get; }
		DateTime time { get; }		
		IList<IChangeItem> changes { get; }		
		IDictionary<object, object> properties { get; }
	}

}
