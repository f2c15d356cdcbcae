// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TargetMismatchException2 : System.Exception
    {
        public TargetMismatchException2(string stDeviceIdentMessage, PELTELOR.ElreVia.Core.Device.IDeviceIdentification objectIdent, PELTELOR.ElreVia.Core.Device.IDeviceIdentification targetIdent, string stDeviceNameObject, string stVendorNameObject, PELTELOR.ElreVia.Core.MismatchReason reason)
        {
        }
        public PELTELOR.ElreVia.Core.IDeviceIdSettings DeviceIdSettings { get; set; }
    }
}
