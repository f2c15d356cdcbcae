// Stand-in for the platform (declared from what its callers and its implementer use).
using System;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceRepository5 : IDeviceRepository4
    {
        event EventHandler<DeviceRepositoryCancelEventArgs> DescriptionInstalling;

        event EventHandler<DeviceRepositoryCancelEventArgs> DescriptionUpdating;

        event EventHandler<DeviceRepositoryCancelEventArgs> DescriptionUninstalling;

        void RebuildDeviceCache();
    }
}
