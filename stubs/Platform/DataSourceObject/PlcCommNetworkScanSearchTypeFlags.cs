// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DataSourceObject
{
    public enum PlcCommNetworkScanSearchTypeFlags
    {
        UseNetworkLocationDevice,
        UseCurrentDeviceAsNetworkLocation,
        SearchFirst,
        SearchNodeName,
        SearchTargetType,
        SearchTargetId,
        SearchTargetVersion,
        SearchChildOfUseAddress,
        SearchChildOfUsePlc,
        None,
        SearchMultiple,
        AccessIsViaRouter,
        SecurityRetry,
        Name,
        TargetId,
        TargetVersion,
        Type
    }
}
