// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceData
    {
        public DeviceData(PELTELOR.ElreVia.DeviceObject.IDeviceManager deviceManager)
        {
        }
        public void AdjustSlotNumbers(PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo info)
        {
            throw new System.NotImplementedException();
        }
    }
}
