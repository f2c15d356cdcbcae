// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ITraceRecordList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.TraceObject.ITraceRecord>
    {
        void Clear();
        int Count { get; }

        PELTELOR.ElreVia.TraceObject.ITraceRecord this[int nIndex] { get; set; }
    }
}
