// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
    public interface IDeviceScannerFactory
    {
        bool GetMatch(int type);

        bool Enabled(int iDeviceType, out bool bMatch);

        IDeviceDescriptionConverterFactory GetConverter();

        string GetDeviceType(int iDeviceType, int vendorId, int productId, int revision, List<DeviceScanAdditionalParameters> additionalParams);

        byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter);

        string ConvertStringFromParameter(int iDeviceType, long lParameterID, IServiceTagReader str, ref bool bConvert);
        bool SaveData(List<DeviceScanAdditionalParameters> paramlist, IDeviceObject device, IDeviceObject rootdevice);
    }
}
