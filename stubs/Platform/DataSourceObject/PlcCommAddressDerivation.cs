// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DataSourceObject
{
    public enum PlcCommAddressDerivation
    {
        ResolutionViaNetworkScan,
        UseNetworkScanInRuntime,
        UseNetworkScanAtProjectCreate,
        UseTargetAddress,
        ApplicationAdr,
        WithoutManualSettings,
        NetworkScan,
        Complete,
        Detect,
        NetprojectDerivation,
        Target,
        Automatic,
        TCPConnection
    }
}
