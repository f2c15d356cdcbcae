// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DeviceTypeDCOpModeSMPdo
    {
        public int OSFac { get; set; }

        public bool OSFacSpecified { get; set; }

        public string Value { get; set; }
    }
}
