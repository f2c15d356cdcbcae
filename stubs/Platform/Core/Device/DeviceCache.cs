// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public class DeviceCache
    {
        public DeviceCache()
        {
        }
        public void AddDevice(PELTELOR.ElreVia.DeviceObject.IDeviceDescription tmpDevDesc, object curSrc)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.DeviceObject.IDeviceDescription GetDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification, out object curSrc)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.DeviceObject.IDeviceCollection GetDevices()
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.DeviceObject.IDeviceCollection GetDevices(object source)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification device, object src)
        {
            throw new System.NotImplementedException();
        }
    }
}
