// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public class DeviceCache
    {
        public DeviceCache()
        {
        }
        public void AddDevice(IDeviceDescription tmpDevDesc, object curSrc)
        {
            throw new NotImplementedException();
        }

        public IDeviceDescription GetDevice(IDeviceIdentification deviceIdentification, out object curSrc)
        {
            throw new NotImplementedException();
        }

        public IDeviceCollection GetDevices()
        {
            throw new NotImplementedException();
        }

        public IDeviceCollection GetDevices(object source)
        {
            throw new NotImplementedException();
        }

        public void RemoveDevice(IDeviceIdentification device, object src)
        {
            throw new NotImplementedException();
        }
    }
}
