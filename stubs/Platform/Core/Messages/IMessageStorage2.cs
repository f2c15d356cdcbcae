// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessageStorage2 : IMessageStorage
    {
        event EventHandler<MessagesRemovedEventArgs> MessagesRemoved;

        IEnumerable<IMessageCategory> Categories { get; }
    }
}
