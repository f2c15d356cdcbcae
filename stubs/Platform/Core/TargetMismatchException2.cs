// Stand-in for the platform's target mismatch exception, second version: it also tells the device
// identification of the project.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core
{
    public class TargetMismatchException2 : TargetMismatchException
    {
        public TargetMismatchException2(string stDeviceIdentMessage, IDeviceIdentification objectIdent, IDeviceIdentification targetIdent, string stDeviceNameObject, string stVendorNameObject, MismatchReason reason)
            : base(stDeviceIdentMessage, reason)
        {
            DeviceId = objectIdent;
        }

        public IDeviceIdSettings DeviceIdSettings { get; set; }
    }
}
