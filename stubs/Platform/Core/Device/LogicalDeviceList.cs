// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Device
{
    public class LogicalDeviceList
    {
        public LogicalDeviceList()
        {
        }
        public int Count { get; set; }

        public void Add(LogicalDevice arg0)
        {
            throw new NotImplementedException();
        }
    }
}
