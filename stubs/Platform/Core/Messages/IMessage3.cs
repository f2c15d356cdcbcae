// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessage3 : PELTELOR.ElreVia.Core.Messages.IMessage2
    {
        PELTELOR.ElreVia.Core.Messages.MessageDetailsHandler DetailsHandler { get; }

        object DetailsHandlerData { get; }
    }
}
