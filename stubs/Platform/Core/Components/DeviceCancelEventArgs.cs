// Stand-in for the platform (declared from what its callers use): a device change that a listener may refuse.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public class DeviceCancelEventArgs : EventArgs
    {
        public Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }

        public IDeviceManagerInfo DeviceIdentification { get; set; }

        /// <summary>Why a listener refused the change; null while none did.</summary>
        public Exception CancelReason { get; private set; }

        public void Cancel(Exception arg0)
        {
            CancelReason = arg0;
        }
    }
}
