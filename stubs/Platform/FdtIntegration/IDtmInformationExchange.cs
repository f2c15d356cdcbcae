// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public interface IDtmInformationExchange
    {
        string FdtXml { get; }

        IEnumerable<string> SupportedProtocols { get; }

        string DtmType { get; }

        string FdtVersion { get; }

        string ProgId { get; }

        string Vendor { get; }

        string Version { get; }

        string DtmName { get; }

        IBitmap Bitmap { get; }

        PELTELOR.ElreVia.PackageManagement.IIcon Icon { get; }

        string DeviceTypeId { get; }

        string HardwareRevision { get; }

        string SoftwareRevision { get; }

        string FdtXmlType { get; }

        string FdtDeviceTypeXml { get; }

        string DeviceName { get; }
    }
}
