// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    public interface IETCServices
    {
        System.Guid SlaveGuid { get; set; }

        ushort SlaveAddress { get; set; }

        System.Guid MasterGuid { get; set; }

        void CloseService();

        bool SendETCService(PELTELOR.ElreVia.DeviceEditorEthercat.ETCOnlineServiceType serviceType, object service, PELTELOR.ElreVia.DeviceEditorEthercat.EtcWriterCallback writercallback, PELTELOR.ElreVia.DeviceEditorEthercat.EtcReaderCallback readercallback, System.AsyncCallback ServiceEndCallback);

        bool SendAsyncService(PELTELOR.ElreVia.DeviceEditorEthercat.IETCOnlineService etcservice);
    }
}
