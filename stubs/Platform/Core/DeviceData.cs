// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceData
    {
        public DeviceData(IDeviceManager deviceManager)
        {
        }
        public void AdjustSlotNumbers(IDeviceManagerInfo info)
        {
            throw new NotImplementedException();
        }
    }
}
