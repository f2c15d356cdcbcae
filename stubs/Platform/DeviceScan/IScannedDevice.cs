// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceScan
{
    public interface IScannedDevice
    {
        string BuildIecIdentifier(string stBase);

        void AddMultiDevDesc(System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.IDeviceDescription> liDevsDesc);

        void AddSubDevice(PELTELOR.ElreVia.DeviceScan.IScannedDevice subDevice);

        int Index { get; set; }

        string DeviceTypeName { get; set; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification DevIdentification { get; set; }

        int Slotnumber { get; set; }

        bool DeviceError { get; set; }

        string DeviceName { get; set; }

        PELTELOR.ElreVia.DeviceObject.IDeviceDescription DevDesc { get; }

        int Revision { get; }

        int ProductID { get; }

        int VendorId { get; }

        int DeviceType { get; set; }

        string DeviceID { get; set; }

        System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.DeviceScanAdditionalParameters> AdditionalParams { get; }

        int ExplicitConnectorID { get; set; }
    }
}
