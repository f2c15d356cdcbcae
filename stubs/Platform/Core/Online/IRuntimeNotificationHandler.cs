// Stand-in for the platform's IRuntimeNotificationHandler interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IRuntimeNotificationHandler
    {
        void OnRuntimeNotificationDetails(object sender, System.EventArgs e);

        void Exception(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);

        void Error(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);

        void Warning(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);

        void Information(string sDialogText, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sInfoText);
    }
}
