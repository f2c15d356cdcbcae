// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public enum ConnectorRole
    {
        Parent,
        Child,
        Device = Child,
        AdapterConnector = Parent,

        Provider = Parent,
        Consumer = Child,
        Host = Child,
        Initiator = Child,
        Master = Child,
        Slave = Child,
        Source = Parent,
        apConVar = Parent,
        apConPower = 2,
        Client = Child,
        ClientConnector = Child,
        MasterConnector = Parent,
        HOST = Parent,
        CLIENT = Child
    }
}
