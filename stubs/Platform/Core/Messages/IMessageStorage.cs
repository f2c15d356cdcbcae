// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessageStorage
    {
        event System.Action<PELTELOR.ElreVia.Core.Messages.IMessageCategory> MessagesCleared;

        event System.Action<PELTELOR.ElreVia.Core.Messages.IMessageCategory, PELTELOR.ElreVia.Core.Messages.IMessage> MessageAdded;

        PELTELOR.ElreVia.Core.Messages.IMessage[] GetMessages(PELTELOR.ElreVia.Core.Messages.IMessageCategory compilationMessages);

        void ClearMessages(PELTELOR.ElreVia.Core.Messages.IMessageCategory compilationMessages);

        void AddMessage(object compilationMessages, object message);

        PELTELOR.ElreVia.Core.Messages.IMessage[] GetMessages(PELTELOR.ElreVia.Core.Messages.IMessageCategory instance, PELTELOR.ElreVia.Core.Messages.Severity error);
    }
}
