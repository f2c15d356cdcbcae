// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITraceObject5 : PELTELOR.ElreVia.Core.Objects.ITraceObject4, PELTELOR.ElreVia.Core.ITraceObjectFactory
    {
        PELTELOR.ElreVia.Core.Components.ITraceRecordList RecordList { get; set; }

        PELTELOR.ElreVia.TraceObject.ITraceVariable CreateTraceVariable();
        object CreateTraceMgrPacket();
    }
}
