// Stand-in for the platform's message storage: a category was added or removed.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    public class MessageCategoryEventArgs : EventArgs
    {
        public MessageCategoryEventArgs(IMessageCategory category)
        {
            Category = category;
        }

        public IMessageCategory Category { get; private set; }
    }
}
