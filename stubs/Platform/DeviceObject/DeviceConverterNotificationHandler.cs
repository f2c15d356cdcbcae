// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.DeviceObject
{
    public delegate void DeviceConverterNotificationHandler(object sender, DeviceConverterNotificationEventArgs e);
}
