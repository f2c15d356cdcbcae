// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication21 : PELTELOR.ElreVia.Core.Online.IOnlineApplication20
    {
        void ClearDataBreakpoint(string data, int dataLength);

        void SetDataBreakpoint(string stData, int nLength, string[] tasks, PELTELOR.ElreVia.Core.Online.HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat);
    }
}
