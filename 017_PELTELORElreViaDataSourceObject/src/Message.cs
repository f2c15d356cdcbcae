using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Simple message with a text and a severity.
	/// </summary>
	internal class Message : IMessage
	{
		/// <summary>
		/// The text is never null, guaranteed by the constructor.
		/// </summary>
		private string _stText;
		private Severity _severity;

		/// <summary>
		/// Create a message
		/// </summary>
		/// <param name="stText">Text of message</param>
		/// <param name="severity">Message severity</param>
		public Message(string stText, Severity severity)
		{
			if (stText == null)
			{
				throw new ArgumentNullException("stText");
			}

			_stText = stText;
			_severity = severity;
		}

		/// <summary>
		/// Handle of the project in which the object in which
		/// the message arose is contained.
		/// </summary>
		public int ProjectHandle
		{ get { return -1; } }

		/// <summary>
		/// GUID of the object in which the message arose.
		/// </summary>
		public Guid ObjectGuid
		{ get { return Guid.Empty; } }

		/// <summary>
		/// Position in the text of the object at which the
		/// error or warning notification begins.
		/// </summary>
		public long Position
		{ get { return 0; } }

		/// <summary>
		/// Position offset of underline mark in editor.
		/// (used for text docs only.)
		/// </summary>
		public short PositionOffset
		{ get { return 0; } }

		/// <summary>
		/// Number of characters to which the message applies
		/// </summary>
		public short Length
		{ get { return 0; } }

		/// <summary>
		/// Text of the message to be displayed to the user.
		/// </summary>
		public string Text
		{ get { return _stText; } }

		/// <summary>
		/// Indicates the severity of the message.
		/// </summary>
		public Severity Severity
		{ get { return _severity; } }
	}
}
