// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Messages
{
    public class MessagesRemovedEventArgs : EventArgs
    {
        public IMessageCategory Category { get; set; }

        public IEnumerable<IMessage> Messages { get; set; }

        public bool Match(IMessage message)
        {
            throw new NotImplementedException();
        }
    }
}
