// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceVariable3 : ITraceVariable2
    {
        Guid guid { get; set; }

        object tmiVariableInfo { get; }

        object ValueBuffer { get; }

        IList<ulong> TimeStampBuffer { get; }

        int nMinColor { get; set; }

        bool bActivateMinWarning { get; set; }

        float fMinWarningArea { get; set; }

        int nMaxColor { get; set; }

        bool bActivateMaxWarning { get; set; }

        float fMaxWarningArea { get; set; }

        bool bVisible { get; set; }

        int nGraphType { get; set; }

        int nGraphColor { get; set; }

        string stVariableName { get; set; }

        bool IsEnabled();

        object Clone();
    }
}
