// Stand-in for the platform's slot device object: the placeholder of a device in a slot, which a
// module is plugged into. It is a device object that stands for itself.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{046689d6-127b-4a4f-889b-5913cab8abb3}")]
    public class SlotDeviceObject : GenericDeviceObject, ISlotDeviceObject
    {
        public IDeviceObject GetDeviceObject()
        {
            return this;
        }
    }
}
