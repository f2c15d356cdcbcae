// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    public interface IETCOnlineService
    {
        object Service { get; }

        ETCOnlineServiceType ServiceType { get; }

        IETCServices EtcService { get; }

        EtcWriterCallback WriterCallback { get; set; }

        Guid ReferenceNumber { get; set; }

        ushort SlaveAddress { get; set; }

        uint ModuleInstance { get; set; }
    }
}
