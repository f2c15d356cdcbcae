// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ITraceObject5 : ITraceObject4, ITraceObjectFactory
    {
        ITraceRecordList RecordList { get; set; }

        ITraceVariable CreateTraceVariable();
        PELTELOR.ElreVia.Core.Online.ITraceMgrPacket CreateTraceMgrPacket();
    }
}
