// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessageStorage3 : PELTELOR.ElreVia.Core.Messages.IMessageStorage2
    {
        PELTELOR.ElreVia.Core.Messages.IMessageCategory[] Categories { get; }

        event System.EventHandler<PELTELOR.ElreVia.Core.Messages.MessageCategoryEventArgs> CategoryRemoved;

        event PELTELOR.ElreVia.Core.Messages.MessageCategoryEventHandler CategoryAdded;

        PELTELOR.ElreVia.Core.Messages.IMessage[] GetMessages(PELTELOR.ElreVia.Core.Messages.IMessageCategory preCompileMessageCategory);

        void ClearMessages(PELTELOR.ElreVia.Core.Messages.IMessageCategory category);
    }
}
