// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public enum EIoConnectionType
    {
        IOCTriv_Missing,
        IOCType_Channel,
        IOCType_Expression,
        IOCType_DirectConnection,
        IOCType_Unsupported,
        IOCTriv_Void,
        Direct,
        Undefined,
        Void,
        Expression,
        Channel,
        Missing,
        Unsupported,
        missing,
        ioChannel,
        expression,
        directIo,
        none,
        unsupported,
        IoChannel,
        DirectConnection,
        NotConnected,
        DirectConn,
        NoConnection,
        Variable,
        None,
        DirectIO,
        Identifier
    }
}
