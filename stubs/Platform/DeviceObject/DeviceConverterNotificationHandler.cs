// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public delegate void DeviceConverterNotificationHandler(object sender, PELTELOR.ElreVia.Controls.Common.DeviceConverterNotificationEventArgs e);
}
