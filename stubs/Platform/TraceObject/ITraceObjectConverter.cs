// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceObjectConverter
    {
        PELTELOR.ElreVia.VisualElem.ITraceMgrPacket Convert(PELTELOR.ElreVia.Core.Objects.ITraceObject6 tobj);
    }
}
