// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public enum SlotType
    {
        Fixed,
        Slot
    }
}
