// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessageStorage
    {
        event Action<IMessageCategory> MessagesCleared;

        event Action<IMessageCategory, IMessage> MessageAdded;

        IMessage[] GetMessages(IMessageCategory compilationMessages);

        void ClearMessages(IMessageCategory compilationMessages);

        void AddMessage(object compilationMessages, object message);

        IMessage[] GetMessages(IMessageCategory instance, Severity error);
    }
}
