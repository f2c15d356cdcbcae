// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessageStorage2 : IMessageStorage
    {
        event EventHandler<MessagesRemovedEventArgs> MessagesRemoved;

        event Action<IMessageCategory> MessagesCleared;

        event Action<IMessageCategory, IMessage> MessageAdded;

        IEnumerable<IMessageCategory> Categories { get; }

        IEnumerable<IMessage> GetMessages(IMessageCategory category);
    }
}
