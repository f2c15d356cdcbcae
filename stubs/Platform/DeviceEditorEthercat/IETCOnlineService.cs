// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    public interface IETCOnlineService
    {
        object Service { get; }

        PELTELOR.ElreVia.DeviceEditorEthercat.ETCOnlineServiceType ServiceType { get; }

        PELTELOR.ElreVia.DeviceEditorEthercat.IETCServices EtcService { get; }

        PELTELOR.ElreVia.DeviceEditorEthercat.EtcWriterCallback WriterCallback { get; set; }

        System.Guid ReferenceNumber { get; set; }

        ushort SlaveAddress { get; set; }

        uint ModuleInstance { get; set; }
    }
}
