// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceObjectConverter
    {
        ITraceMgrPacket Convert(ITraceObject6 tobj);
    }
}
