// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceRepositoryEventArgs : System.EventArgs
    {
        public DeviceRepositoryEventArgs(PELTELOR.ElreVia.VisualElemRepository.IRepositorySource src, PELTELOR.ElreVia.Core.Device.IDeviceIdentification devId)
        {
        }
    }
}
