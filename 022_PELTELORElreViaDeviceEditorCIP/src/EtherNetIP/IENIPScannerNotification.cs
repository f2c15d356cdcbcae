namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// The system interface of the listener that keeps the EtherNet/IP scanners and their remote
    /// adapters up to date when devices are added, modified, removed or updated.
    /// </summary>
    public interface IENIPScannerNotification
    {
    }
}
