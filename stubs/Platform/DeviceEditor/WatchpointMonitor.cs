// Stand-in for the platform's watchpoint monitor of a device editor page: it tells the page when to
// start and stop monitoring the device's online values (while its application is logged in). The
// stand-in's device editor edits offline: a started monitor waits, and Stop ends a monitoring that
// was started.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public class WatchpointMonitor
    {
        public WatchpointMonitor(int projectHandle, Guid objectGuid)
        {
        }
        public event EventHandler StopMonitoring;

        public event EventHandler StartMonitoring;

        public bool IsMonitoring { get; set; }

        public void Stop()
        {
            if (IsMonitoring && StopMonitoring != null)
                StopMonitoring(this, EventArgs.Empty);
            IsMonitoring = false;
        }

        public void Start()
        {
        }
    }
}
