// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public class LogicalDeviceList
    {
        public LogicalDeviceList()
        {
        }
        public int Count { get; set; }

        public void Add(PELTELOR.ElreVia.Core.Device.LogicalDevice arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
