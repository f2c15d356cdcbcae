/*
 * Carries only a text. Its severity is always Error, with position -1, an empty object guid,
 * project handle -1, and zero length and offset, so it points at no code.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>An error of a cross reference search; it belongs to no object.</summary>
	internal class CrossRefMessage : IMessage
	{
		public CrossRefMessage(string stText)
		{
			Text = stText;
		}

		public string Text { get; private set; }

		public Severity Severity
		{
			get { return Severity.Error; }
		}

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
			get { return -1; }
		}

		public Guid ObjectGuid
		{
			get { return Guid.Empty; }
		}

		public int ProjectHandle
		{
			get { return -1; }
		}
	}
}
