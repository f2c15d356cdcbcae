// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CustomImageType
    {
        public static object Connection_DeviceNodeDevice { get; set; }

        public static object Connection_DeviceNodeLaptop { get; set; }

        public static object Connection_DeviceNodeGateway { get; set; }
    }
}
