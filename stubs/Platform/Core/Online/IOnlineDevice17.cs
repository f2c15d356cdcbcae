// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice17 : IOnlineDevice16
    {
        bool IsLoggedIn { get; }

        void CheckTargetIdent();

        uint Login();

        System.Version RuntimeSystemVersion { get; }

        bool SendFileDownloadNotificationService(string stApplicationName, PELTELOR.ElreVia.Core.FileDownloadNotificationMode mode);

        void Wink();

        PELTELOR.ElreVia.Core.Device.DeviceOperatingMode OperatingMode { get; }

        void SwitchOperatingMode(PELTELOR.ElreVia.Core.Device.DeviceOperatingMode mode);

        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs2> BeforeWriteVariables;

        void ResetLoggedOnUser();

        void SetLoggedOnUser(string stUser, string stPassword);

        bool SendEchoService(bool bSendPayload, out System.TimeSpan duration, out int nPayloadSize);

        // Not members of the earlier interfaces: the core dump's device (014, up to
        // IOnlineDevice16) has neither.
        void ResetOrigin(PELTELOR.ElreVia.Core.ResetOriginConfigurations config);

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName, out System.Version runtimeVersion);
    }
}
