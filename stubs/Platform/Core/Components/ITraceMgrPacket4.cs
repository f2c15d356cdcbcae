// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ITraceMgrPacket4 : ITraceMgrPacket3
    {
    }
}
