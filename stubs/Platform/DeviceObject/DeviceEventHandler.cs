// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
}
