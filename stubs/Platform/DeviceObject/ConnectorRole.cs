// Stand-in for the platform's device object: the role of a connector, the parent side that
// offers slots to other devices or the child side that plugs into a parent. The parts spell the
// two roles in several ways (read from their uses: a remote device's own connector is its
// Consumer, Slave, Master or Host one; a bus or a safe device's offering connector its Provider or
// Source one); each spelling names one value.
namespace PELTELOR.ElreVia.DeviceObject
{
    public enum ConnectorRole
    {
        Parent,
        Child,
        AdapterConnector,
        Initiator,
        apConVar,
        apConPower,
        ClientConnector,
        MasterConnector,
        HOST,
        CLIENT,

        Provider = Parent,
        Source = Parent,
        Consumer = Child,
        Slave = Child,
        Master = Child,
        Device = Child,
        Host = Child,
        Client = Child
    }
}
