// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessageStorage2 : PELTELOR.ElreVia.Core.Messages.IMessageStorage
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Messages.MessagesRemovedEventArgs> MessagesRemoved;

        event System.Action<PELTELOR.ElreVia.Core.Messages.IMessageCategory> MessagesCleared;

        event System.Action<PELTELOR.ElreVia.Core.Messages.IMessageCategory, PELTELOR.ElreVia.Core.Messages.IMessage> MessageAdded;

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Messages.IMessageCategory> Categories { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Messages.IMessage> GetMessages(PELTELOR.ElreVia.Core.Messages.IMessageCategory category);
    }
}
