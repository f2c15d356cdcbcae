// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IRuntimeNotificationHandler
    {
        void Exception(string arg0, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sText);

        void Error(string arg0, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sText);

        void Warning(string arg0, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sText);

        void Information(string arg0, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sText);
    }
}
