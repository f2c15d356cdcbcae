// Stand-in for the platform's FDT communication manager: the result of an FDT service. The
// callers spell the same results in several ways; each spelling names one value.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    public enum FdtServiceResults
    {
        Success,
        UnknownService,
        NoLicense,
        ChannelBlocked,
        ChannelBusy,
        FieldbusStackNotInstalled,
        FdtFrameWorkNotInstalled,

        OK = Success,
        NoError = Success,
        ErrorUnknownService = UnknownService,
        ErrorNoLicense = NoLicense,
        ErrorFDTBlocked = ChannelBlocked,
        FieldbusStackBlocked = ChannelBlocked,
        ErrorFDTBusy = ChannelBusy,
        DeviceDriverBusy = ChannelBusy
    }
}
