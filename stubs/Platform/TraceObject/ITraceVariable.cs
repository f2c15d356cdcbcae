// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceVariable : ITraceMgrVariable
    {
        string stVariableName { get; set; }

        int nGraphColor { get; set; }

        int nGraphType { get; set; }

        Guid guid { get; set; }

        int nMinColor { get; set; }

        int nMaxColor { get; set; }

        double fMinWarningArea { get; set; }

        double fMaxWarningArea { get; set; }

        bool bActivateMinWarning { get; set; }

        bool bActivateMaxWarning { get; set; }

        object stGraphName { get; set; }

        ITraceMgrInfo tmiVariableInfo { get; }
        byte[] TraceBuffer { get; set; }
    }
}
