// Stand-in for the platform's message storage: messages were removed from a category.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Messages
{
    public class MessagesRemovedEventArgs : EventArgs
    {
        public MessagesRemovedEventArgs(IMessageCategory category, IEnumerable<IMessage> messages)
        {
            Category = category;
            Messages = messages.ToList();
        }

        public IMessageCategory Category { get; private set; }

        public IEnumerable<IMessage> Messages { get; private set; }

        /// <summary>True when the message is one of the removed ones.</summary>
        public bool Match(IMessage message)
        {
            return Messages.Contains(message);
        }
    }
}
