// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceVariable3 : ITraceVariable2
    {

        object ValueBuffer { get; }

        IList<ulong> TimeStampBuffer { get; }

        bool IsEnabled();

        object Clone();
    }
}
