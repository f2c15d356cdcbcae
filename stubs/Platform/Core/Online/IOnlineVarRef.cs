// Stand-in for the platform's IOnlineVarRef interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef
    {
        event PELTELOR.ElreVia.Core.OnChangingPreparedValuesEventHandler OnChangingPreparedValues;

        System.DateTime Timestamp { get; }

        PELTELOR.ElreVia.Core.Online.VarRefState State { get; set; }

        bool Forced { get; }

        object PreparedValue { get; set; }

        object Value { get; }

        void SuspendMonitoring();

        void ResumeMonitoring();

        string GetStateMessage();

        void Release();

        bool Reached { get; }

        bool FlowControl { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression Expression { get; }

        event PELTELOR.ElreVia.Core.Online.OnlineVarRefEventHandler Changed;

        byte[] RawValue { get; }
    }
}
