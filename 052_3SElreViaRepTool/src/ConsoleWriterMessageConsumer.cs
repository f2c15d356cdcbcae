/*
 * Writes each message to standard output as its severity value in brackets followed by the text.
 * The private constructor leaves Singleton as the shared instance.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElemRepository.Localization;

namespace PELTELOR.ElreVia.RepTool
{
	internal sealed class ConsoleWriterMessageConsumer : IMessageConsumer
	{
		private ConsoleWriterMessageConsumer()
		{
		}

		public void ProcessMessage(string stMessage, Severity eSeverity)
		{
			Console.WriteLine(String.Format("[{0}] {1}", eSeverity, stMessage));
		}

		internal static readonly IMessageConsumer Singleton = new ConsoleWriterMessageConsumer();
	}
}
