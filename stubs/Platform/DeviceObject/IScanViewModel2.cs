// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IScanViewModel2 : IScanViewModel
    {
        Guid SelectedConfiguredDevice { get; }

        event ScanViewEventHandler SelectedConfiguredDeviceChanged;
    }
}
