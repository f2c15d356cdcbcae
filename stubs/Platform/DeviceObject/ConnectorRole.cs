// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public enum ConnectorRole
    {
        Parent,
        Child,
        Device,
        AdapterConnector,
        Provider,
        Consumer,
        Host,
        Initiator,
        Master,
        Slave,
        Source,
        apConVar,
        apConPower,
        Client,
        ClientConnector,
        MasterConnector,
        HOST = Parent,
        CLIENT = Child
    }
}
