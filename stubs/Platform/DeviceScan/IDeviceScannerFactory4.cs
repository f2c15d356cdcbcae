// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.ProfinetIO.Online;

namespace PELTELOR.ElreVia.DeviceScan
{
    public interface IDeviceScannerFactory4 : IDeviceScannerFactory3
    {
        IDeviceScannerFactory4 GetInstance(int projectHandle, Guid rootGuid, IScanDialogService dialogService);
    }
}
