// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum FdtServiceResults
    {
        UnknownService,
        NoLicense,
        ChannelBlocked,
        ChannelBusy,
        NoError,
        ErrorUnknownService,
        ErrorNoLicense,
        ErrorFDTBusy,
        ErrorFDTBlocked,
        OK
    }
}
