// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceVariable : ITraceMgrVariable
    {

        Guid guid { get; set; }

        string stGraphName { get; set; }
        byte[] TraceBuffer { get; set; }
    }
}
