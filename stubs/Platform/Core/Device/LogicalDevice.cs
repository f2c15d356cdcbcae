// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using System.Xml;

namespace PELTELOR.ElreVia.Core.Device
{
    public class LogicalDevice
    {
        public LogicalDevice(XmlReader reader)
        {
        }
        public IEnumerable MatchingDevices { get; set; }
    }
}
