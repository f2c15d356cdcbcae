// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
    public interface IScannedDevice
    {
        string BuildIecIdentifier(string stBase);

        void AddMultiDevDesc(List<IDeviceDescription> liDevsDesc);

        void AddSubDevice(IScannedDevice subDevice);

        int Index { get; set; }

        string DeviceTypeName { get; set; }

        IDeviceIdentification DevIdentification { get; set; }

        int Slotnumber { get; set; }

        bool DeviceError { get; set; }

        string DeviceName { get; set; }

        IDeviceDescription DevDesc { get; }

        int Revision { get; }

        int ProductID { get; }

        int VendorId { get; }

        int DeviceType { get; set; }

        string DeviceID { get; set; }

        List<DeviceScanAdditionalParameters> AdditionalParams { get; }

        int ExplicitConnectorID { get; set; }
    }
}
