// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessageStorage3 : IMessageStorage2
    {

        event EventHandler<MessageCategoryEventArgs> CategoryRemoved;

        event MessageCategoryEventHandler CategoryAdded;
    }
}
