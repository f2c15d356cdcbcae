// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Common
{
    public class DeviceConverterNotificationEventArgs : EventArgs
    {
        public object Message { get; set; }

        public object FileName { get; set; }
    }
}
