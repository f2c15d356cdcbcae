// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public delegate void DeviceCancelEventHandler(object sender, DeviceCancelEventArgs e);
}
