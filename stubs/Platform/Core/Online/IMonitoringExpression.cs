// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IMonitoringExpression
    {
        byte[] RawValue { get; set; }

        bool Forced { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef VarRef { get; }

        PELTELOR.ElreVia.Core.Online.VarRefState State { get; set; }

        bool MonitoringSuspended { get; }

        object PreparedValue { get; set; }

        byte[] PreparedRawValue { get; }

        System.DateTime Timestamp { get; }
    }
}
