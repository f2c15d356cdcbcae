// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class ScannerDeviceItem
    {
        public ScannerDeviceItem()
        {
        }
        public List<DeviceScanAdditionalParameters> AdditionalParams { get; set; }

        public int iSlotnumber { get; set; }

        public string DeviceType { get; set; }

        public int iDeviceType { get; set; }

        public string ConverterType { get; set; }

        public int iRevision { get; set; }

        public int iProductID { get; set; }

        public int iVendorId { get; set; }
    }
}
