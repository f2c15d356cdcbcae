// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessage3 : IMessage2
    {
        MessageDetailsHandler DetailsHandler { get; }

        object DetailsHandlerData { get; }
    }
}
