// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication21 : IOnlineApplication20
    {
        void ClearDataBreakpoint(string data, int dataLength);

        void SetDataBreakpoint(string stData, int nLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat);
    }
}
