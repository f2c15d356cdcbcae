// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IMonitoringExpression
    {
        byte[] RawValue { get; set; }

        bool Forced { get; set; }

        IVarRef VarRef { get; }

        VarRefState State { get; set; }

        bool MonitoringSuspended { get; }

        object PreparedValue { get; set; }

        byte[] PreparedRawValue { get; }

        DateTime Timestamp { get; }
    }
}
