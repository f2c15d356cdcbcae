// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface ITraceRecordList : System.Collections.IEnumerable
    {
        void Clear();
        int Count { get; }

        ITraceRecord this[int nIndex] { get; set; }
    }
}
