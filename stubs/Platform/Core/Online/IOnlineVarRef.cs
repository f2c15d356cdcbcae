// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef
    {
        event PELTELOR.ElreVia.Core.Online.OnlineVarRefEventHandler Changed;

        PELTELOR.ElreVia.Core.LanguageModel.PreparedValues Value { get; }

        byte[] RawValue { get; }

        PELTELOR.ElreVia.Core.Online.VarRefState State { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IExpression Expression { get; }

        object PreparedValue { get; set; }

        bool Forced { get; }

        void Release();

        void ResumeMonitoring();

        void SuspendMonitoring();
        string GetStateMessage();
    }
}
