// Replaces the project's device by another description from the device repository.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IDeviceUpdateManager
    {
        List<IDeviceDescription> AllDevicesInRepository { get; }
        List<IDeviceDescription> AC30DevicesInRepository { get; }
        IDeviceDescription CurrentDeviceDescription { get; set; }
        IDeviceDescription SelectedDeviceDescription { get; set; }
        void OpenDeviceRepository();
        void UpdateUsingSelectedDevice();
    }
}
