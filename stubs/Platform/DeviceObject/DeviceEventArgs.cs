// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceEventArgs : System.EventArgs
    {
        public System.Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; set; }
    }
}
