namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// The system interface of the listener that fills the connectors of local adapters and their
    /// modules when they are added or updated.
    /// </summary>
    public interface IENIPAdapterNotification
    {
    }
}
