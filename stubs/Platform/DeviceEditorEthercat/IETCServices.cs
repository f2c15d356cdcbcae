// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    public interface IETCServices
    {
        Guid SlaveGuid { get; set; }

        ushort SlaveAddress { get; set; }

        Guid MasterGuid { get; set; }

        void CloseService();

        bool SendETCService(ETCOnlineServiceType serviceType, object service, EtcWriterCallback writercallback, EtcReaderCallback readercallback, AsyncCallback ServiceEndCallback);

        bool SendAsyncService(IETCOnlineService etcservice);
    }
}
