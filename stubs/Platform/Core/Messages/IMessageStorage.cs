// Stand-in for the platform's message storage: messages by category.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessageStorage
    {
        event Action<IMessageCategory> MessagesCleared;

        event Action<IMessageCategory, IMessage> MessageAdded;

        IMessage[] GetMessages(IMessageCategory category);

        IMessage[] GetMessages(IMessageCategory category, Severity severity);

        void ClearMessages(IMessageCategory category);

        void AddMessage(IMessageCategory category, IMessage message);
    }
}
