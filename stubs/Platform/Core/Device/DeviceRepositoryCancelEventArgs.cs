// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.Core.Device
{
    public class DeviceRepositoryCancelEventArgs : EventArgs
    {
        public DeviceRepositoryCancelEventArgs(IRepositorySource src, IDeviceIdentification devId)
        {
        }
        public Exception Exception { get; set; }
    }
}
