/*
 * Holds a plug-in message for the engine's message service. The constructor fixes the text,
 * project, object and position, and the properties only return them.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// A message of the text list plug-in about an object and a position in it.
	/// </summary>
	internal class TextListMessage : IMessage
	{
		private string _stText;
		private int _nProjectHandle;
		private Guid _objectGuid;
		private long _nPosition;
		private Severity _severity;

		public TextListMessage(string stText, int nProjectHandle, Guid objectGuid, long nPosition, Severity severity)
		{
			_stText = stText;
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_nPosition = nPosition;
			_severity = severity;
		}

		public string Text
		{
			get { return _stText; }
		}

		public short Length
		{
			// Length and PositionOffset are always 0, so the message marks a single position and
			// never a span.
			get { return 0; }
		}

		public short PositionOffset
		{
			get { return 0; }
		}

		public long Position
		{
			get { return _nPosition; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Severity Severity
		{
			get { return _severity; }
		}

		/// <summary>
		/// The text alone, without severity or position.
		/// </summary>
		public override string ToString()
		{
			return _stText;
		}
	}
}
