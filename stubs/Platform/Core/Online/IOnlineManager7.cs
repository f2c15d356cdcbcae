// Stand-in for the platform's IOnlineManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager7 : IOnlineManager6
    {
        void SetRuntimeNotificationHandler(PELTELOR.ElreVia.Core.Online.IRuntimeNotificationHandler handler);

        PELTELOR.ElreVia.Core.Online.IRuntimeNotificationHandler RuntimeNotificationHandler { get; }

        void SendUserNotification(PELTELOR.ElreVia.Core.Online.IOnlineDevice onlDevice, string sCmpName, uint uiCmpId, int iClassID, int iErrorID, int iInfoID, string sText);
    }
}
