// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public class DeviceAddressChangingEventArgs : System.EventArgs
    {
        public System.Guid ObjectGuid { get; set; }

        public object DeviceAddress { get; set; }
    }
}
