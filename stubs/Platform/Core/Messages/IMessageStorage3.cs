// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessageStorage3 : IMessageStorage2
    {
        IMessageCategory[] Categories { get; }

        event EventHandler<MessageCategoryEventArgs> CategoryRemoved;

        event MessageCategoryEventHandler CategoryAdded;

        IMessage[] GetMessages(IMessageCategory preCompileMessageCategory);

        void ClearMessages(IMessageCategory category);
    }
}
