// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public class LogicalDevice
    {
        public LogicalDevice(System.Xml.XmlReader reader)
        {
        }
        public System.Collections.IEnumerable MatchingDevices { get; set; }
    }
}
