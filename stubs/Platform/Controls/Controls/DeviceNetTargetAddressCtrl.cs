// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class DeviceNetTargetAddressCtrl : ControlGroupBase
    {
        public DeviceNetTargetAddressCtrl()
        {
        }
    }
}
