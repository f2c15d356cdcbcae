// Stand-in for the platform's message storage: its categories and removed messages.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessageStorage2 : IMessageStorage
    {
        event EventHandler<MessagesRemovedEventArgs> MessagesRemoved;

        IMessageCategory[] Categories { get; }
    }
}
