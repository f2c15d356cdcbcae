// Stand-in for the platform's message storage: messages kept by category, each also printed to
// the console.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Host
{
    [TypeGuid("{8D2E4F60-1A3B-4C5D-8E9F-0A1B2C3D4E5F}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Messages.IMessageStorage")]
    public class MessageStorage : IMessageStorage3
    {
        readonly List<IMessageCategory> _categories = new List<IMessageCategory>();
        readonly Dictionary<IMessageCategory, List<IMessage>> _messages = new Dictionary<IMessageCategory, List<IMessage>>();

        public event Action<IMessageCategory, IMessage> MessageAdded;

        public event Action<IMessageCategory> MessagesCleared;

        public event EventHandler<MessagesRemovedEventArgs> MessagesRemoved;

        public event MessageCategoryEventHandler CategoryAdded;

        public event EventHandler<MessageCategoryEventArgs> CategoryRemoved;

        /// <summary>Prints each added message when set (the default).</summary>
        public bool Print { get; set; } = true;

        public IMessageCategory[] Categories
        {
            get { return _categories.ToArray(); }
        }

        public void AddMessage(IMessageCategory category, IMessage message)
        {
            if (!_messages.ContainsKey(category))
            {
                _categories.Add(category);
                _messages[category] = new List<IMessage>();
                if (CategoryAdded != null)
                    CategoryAdded(category);
            }
            _messages[category].Add(message);
            if (Print)
                Console.WriteLine("[{0}] {1}: {2}", message.Severity, category.Text, message.Text);
            if (MessageAdded != null)
                MessageAdded(category, message);
        }

        public IMessage[] GetMessages(IMessageCategory category)
        {
            List<IMessage> messages;
            return category != null && _messages.TryGetValue(category, out messages) ? messages.ToArray() : new IMessage[0];
        }

        public IMessage[] GetMessages(IMessageCategory category, Severity severity)
        {
            return GetMessages(category).Where(m => m.Severity == severity).ToArray();
        }

        public void ClearMessages(IMessageCategory category)
        {
            List<IMessage> messages;
            if (category == null || !_messages.TryGetValue(category, out messages))
                return;
            messages.Clear();
            if (MessagesCleared != null)
                MessagesCleared(category);
        }
    }
}
