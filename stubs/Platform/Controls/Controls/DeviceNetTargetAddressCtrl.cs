// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class DeviceNetTargetAddressCtrl : PELTELOR.ElreVia.DeviceObject.ControlGroupBase
    {
        public DeviceNetTargetAddressCtrl()
        {
        }
    }
}
