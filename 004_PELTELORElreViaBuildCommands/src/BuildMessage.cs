/*
 * Implements IMessage as a plain text note with a severity; the build helper creates these to
 * report results into a message category, and every location-related member returns a fixed
 * constant.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.BuildCommands
{
	#region classes
	/// <summary>
	/// 'Build Message': This class is used for client build messages (see IMessage)
	/// <see cref="PELTELOR.ElreVia.Core.Messages.IMessage" />
	/// <seealso cref="PELTELOR.ElreVia.Core.Messages.IMessage" />
	/// </summary>
	public class BuildMessage : IMessage
	{
		#region constructors
		public BuildMessage( string stMessage, Severity severity )
		{
			_stMessage = stMessage;
			_severity = severity;
		}
		#endregion constructor

		#region IMessage Members
		/// <summary>
		/// Text can be replaced after construction, but Severity stays as the constructor set it.
		/// </summary>
		public string Text { get { return _stMessage; } set { _stMessage = value; } }
		public Severity Severity { get { return _severity; } }
		/// <summary>
		/// These return the same constants for every instance, so a message carries only its text
		/// and severity.
		/// </summary>
		public int ProjectHandle { get { return -1; } }
		public Guid ObjectGuid { get { return Guid.Empty; } }
		public long Position { get { return -1; } }
		public short PositionOffset { get { return -1; } }
		public short Length { get { return 0; } }
		#endregion

		#region data members
		private string _stMessage = string.Empty;
		private Severity _severity = Severity.Information;
		#endregion data members
	}
	#endregion classes
}
