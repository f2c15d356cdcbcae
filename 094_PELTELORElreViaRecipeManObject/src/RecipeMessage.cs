/*
 * Carries one message of the recipe category as the platform's IMessage. Severity, text, object
 * guid, project handle and position are set once in a constructor and read back through
 * properties; the short constructor makes a message that points at no object.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// A message of the recipe category, about a position in a recipe definition or about no object
	/// (handle -1, empty guid).
	/// </summary>
	internal class RecipeMessage : IMessage
	{
		private readonly Severity _severity;
		private readonly string _stText;
		private readonly Guid _objectGuid;
		private readonly int _nProjectHandle;
		private readonly long _nPosition;

		public RecipeMessage(Severity severity, string stText, Guid objectGuid, int nProjectHandle, long nPosition)
		{
			_severity = severity;
			_stText = stText;
			_objectGuid = objectGuid;
			_nProjectHandle = nProjectHandle;
			_nPosition = nPosition;
		}

		/// <summary>
		/// Chains with Guid.Empty, handle -1 and position -1, the values that mean the message is
		/// about no object.
		/// </summary>
		public RecipeMessage(Severity severity, string stText)
			: this(severity, stText, Guid.Empty, -1, -1)
		{
		}

		public string Text
		{
			get { return _stText; }
		}

		/// <summary>
		/// Always zero, as PositionOffset is, so a message never marks a span of text, only a
		/// position.
		/// </summary>
		public short Length
		{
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
	}
}
