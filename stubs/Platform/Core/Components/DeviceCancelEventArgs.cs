// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public class DeviceCancelEventArgs : EventArgs
    {
        public Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public IDeviceManagerInfo DeviceIdentification { get; set; }

        public void Cancel(Exception arg0)
        {
            throw new NotImplementedException();
        }
    }
}
