using System;

using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// A message of the compiler or precompiler shown at an item of the chart.
	/// </summary>
	internal class MessageIndication
	{
		public MessageIndication(long nItemId, string stText, Severity severity, bool bPrecompile)
		{
			ItemId = nItemId;
			Text = stText;
			Severity = severity;
			Precompile = bPrecompile;
		}

		public long ItemId { get; private set; }

		public string Text { get; private set; }

		public Severity Severity { get; private set; }

		public bool Precompile { get; private set; }
	}
}
