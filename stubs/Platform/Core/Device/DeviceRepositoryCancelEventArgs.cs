// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public class DeviceRepositoryCancelEventArgs : System.EventArgs
    {
        public DeviceRepositoryCancelEventArgs(PELTELOR.ElreVia.VisualElemRepository.IRepositorySource src, PELTELOR.ElreVia.Core.Device.IDeviceIdentification devId)
        {
        }
        public System.Exception Exception { get; set; }
    }
}
