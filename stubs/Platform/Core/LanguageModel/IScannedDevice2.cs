// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IScannedDevice2 : PELTELOR.ElreVia.DeviceScan.IScannedDevice
    {
        bool DeviceError { get; set; }

        object DeviceTypeName { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.IDevDesc DevDesc { get; }

        object DeviceName { get; set; }

        System.Collections.Generic.IList<PELTELOR.ElreVia.DeviceScan.IScannedDevice> SubDevices { get; }

        object BuildIecIdentifier(object name);

        void AddMultiDevDesc(PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.DeviceObject.IDeviceDescription> liDevsDesc);
    }
}
