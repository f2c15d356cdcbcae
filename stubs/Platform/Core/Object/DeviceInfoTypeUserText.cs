// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Object
{
    public class DeviceInfoTypeUserText
    {
        public string lang { get; set; }

        public string Value { get; set; }
    }
}
