// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef
    {
        event OnlineVarRefEventHandler Changed;

        PreparedValues Value { get; }

        byte[] RawValue { get; }

        VarRefState State { get; }

        IExpression Expression { get; }

        object PreparedValue { get; set; }

        bool Forced { get; }

        void Release();

        void ResumeMonitoring();

        void SuspendMonitoring();
        string GetStateMessage();
    }
}
