// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Common
{
    public class DeviceConverterNotificationEventArgs : System.EventArgs
    {
        public object Message { get; set; }

        public object FileName { get; set; }
    }
}
