// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    [System.Flags]
    public enum DeviceUserFlags
    {
        Writeable = 0x1,
        CantChangePasswordWhenOnline = 0x2,
        NoChangePasswordWhenOnline = 0x4,
        DeleteAllowed = 0x8
    }
}
