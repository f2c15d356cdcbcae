// Stand-in for the platform's IMonitoringExpression interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IMonitoringExpression
    {
        bool MonitoringSuspended { get; }

        System.DateTime Timestamp { get; }

        PELTELOR.ElreVia.Core.Online.VarRefState State { get; set; }

        bool Forced { get; set; }

        object PreparedValue { get; set; }

        object Value { get; }

        bool Reached { get; }

        byte[] RawValue { get; set; }


        byte[] PreparedRawValue { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression Expression { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef VarRef { get; }
    }
}
