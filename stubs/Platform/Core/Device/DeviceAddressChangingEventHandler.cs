// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Device
{
    public delegate void DeviceAddressChangingEventHandler(object sender, DeviceAddressChangingEventArgs e);
}
