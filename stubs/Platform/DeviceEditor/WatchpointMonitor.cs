// Stand-in for the platform (declared from what its callers use).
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
            throw new NotImplementedException();
        }

        public void Start()
        {
            throw new NotImplementedException();
        }
    }
}
