// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public class WatchpointMonitor
    {
        public WatchpointMonitor(int projectHandle, System.Guid objectGuid)
        {
        }
        public event System.EventHandler StopMonitoring;

        public event System.EventHandler StartMonitoring;

        public bool IsMonitoring { get; set; }

        public void Stop()
        {
            throw new System.NotImplementedException();
        }

        public void Start()
        {
            throw new System.NotImplementedException();
        }
    }
}
