// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceScan
{
    public interface IDeviceScannerFactory
    {
        bool GetMatch(int type);

        bool Enabled(int iDeviceType, out bool bMatch);

        PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverterFactory GetConverter();

        string GetDeviceType(int iDeviceType, int arg1, int arg2, int arg3, System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.DeviceScanAdditionalParameters> additionalParams);

        byte[] ConvertParameterToData(int iDeviceType, PELTELOR.ElreVia.DeviceObject.DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter);

        string ConvertStringFromParameter(int iDeviceType, long lParameterID, PELTELOR.ElreVia.Core.Online.IServiceTagReader str, ref bool bConvert);
        bool SaveData(System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.DeviceScanAdditionalParameters> paramlist, PELTELOR.ElreVia.DeviceObject.IDeviceObject device, PELTELOR.ElreVia.DeviceObject.IDeviceObject rootdevice);
    }
}
