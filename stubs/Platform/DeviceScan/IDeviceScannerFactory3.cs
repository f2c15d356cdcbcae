// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceScan
{
    public interface IDeviceScannerFactory3 : IDeviceScannerFactory2
    {
        IDeviceScannerFactory3 GetInstance(int projectHandle, Guid rootGuid);
    }
}
