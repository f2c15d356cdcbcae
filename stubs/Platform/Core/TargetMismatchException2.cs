// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core
{
    public class TargetMismatchException2 : Exception
    {
        public TargetMismatchException2(string stDeviceIdentMessage, IDeviceIdentification objectIdent, IDeviceIdentification targetIdent, string stDeviceNameObject, string stVendorNameObject, MismatchReason reason)
        {
        }
        public IDeviceIdSettings DeviceIdSettings { get; set; }
    }
}
