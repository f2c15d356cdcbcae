// Stand-in for the platform's device user management flags: what may be done with a user, a group
// or a whole list on the device (a 32-bit value on the wire).
namespace PELTELOR.ElreVia.Core.Online
{
    [System.Flags]
    public enum DeviceUserManagementFlags : uint
    {
        None = 0,
        IsAdmin = 0x1,
        AllowRightsChange = 0x2,
        AddRemove = 0x4,
        CanChangePassword = 0x8,
        MustChangePasswordAtNextLogin = 0x10,
        AdministratorGroup = 0x20,
        UsersAreLoggedIn = 0x40
    }
}
