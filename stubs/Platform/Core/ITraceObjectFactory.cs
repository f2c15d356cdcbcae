// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface ITraceObjectFactory
    {
        ITraceMgrVariable CreateTraceMgrVariable();

        PELTELOR.ElreVia.Core.Online.ITraceMgrPacket CreateTraceMgrPacket();
    }
}
