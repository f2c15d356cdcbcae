using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// The messages of a check of the package design, gathered and then shown together in the
	/// package designer's message category.
	/// </summary>
	internal static class Messages
	{
		private static readonly List<KeyValuePair<Severity, string>> s_messages = new List<KeyValuePair<Severity, string>>();

		public static void Clear()
		{
			s_messages.Clear();
		}

		public static void AddMessage(Severity severity, string stText)
		{
			s_messages.Add(new KeyValuePair<Severity, string>(severity, stText));
		}

		public static int ErrorMessagesCount
		{
			get { return s_messages.Count(m => m.Key == Severity.Error || m.Key == Severity.FatalError); }
		}

		/// <summary>
		/// Replaces the messages of the category with those gathered.
		/// </summary>
		public static void ShowMessages()
		{
			APEnvironment.MessageStorage.ClearMessages(PackageDesignerMessageCategory.Singleton);
			foreach (KeyValuePair<Severity, string> message in s_messages)
				APEnvironment.MessageStorage.AddMessage(PackageDesignerMessageCategory.Singleton, new Message(message.Key, message.Value));
		}

		/// <summary>
		/// A message of the package check: its severity and text, bound to no object.
		/// </summary>
		private class Message : IMessage
		{
			public Message(Severity severity, string stText)
			{
				Severity = severity;
				Text = stText;
			}

			public string Text { get; private set; }

			public Severity Severity { get; private set; }

			public short Length { get { return 0; } }

			public short PositionOffset { get { return 0; } }

			public long Position { get { return -1; } }

			public Guid ObjectGuid { get { return Guid.Empty; } }

			public int ProjectHandle { get { return -1; } }
		}
	}
}
