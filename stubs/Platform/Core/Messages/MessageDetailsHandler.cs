// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Messages
{
    public delegate void MessageDetailsHandler(IMessage msg, object data);
}
