// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public class MessagesRemovedEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.Messages.IMessageCategory Category { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Messages.IMessage> Messages { get; set; }

        public bool Match(PELTELOR.ElreVia.Core.Messages.IMessage message)
        {
            throw new System.NotImplementedException();
        }
    }
}
