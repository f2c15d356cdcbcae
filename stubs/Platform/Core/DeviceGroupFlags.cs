// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    [System.Flags]
    public enum DeviceGroupFlags
    {
        Fixed = 0x1,
        Writeable = 0x2,
        DeleteAllowed = 0x4
    }
}
